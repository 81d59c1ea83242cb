using System.Threading.Tasks;
using Zalsatix.PDFFlow.Core.Utility;

namespace Zalsatix.PDFFlow.Core.Events
{
    /// <summary>
    /// Hands events to the publication strategy, which decides how they reach their handlers.
    /// </summary>
    internal sealed class EventBus : IEventBus
    {
        private readonly IPublicationStrategy _publicationStrategy;

        public EventBus(IPublicationStrategy publicationStrategy)
        {
            Precondition.NotNull(publicationStrategy);

            _publicationStrategy = publicationStrategy;
        }

        public void Publish<T>(T eventData) where T : class
        {
            _publicationStrategy.Publish(eventData);
        }

        /// <summary>
        /// Publishes on a thread-pool thread; the task fails with any exception of a handler.
        /// </summary>
        public Task PublishAsync<T>(T eventData) where T : class
        {
            return Task.Run(() => _publicationStrategy.Publish(eventData));
        }
    }
}
