/*
 * Delivers an event synchronously to each handler the container returns, in order. An exception
 * from one handler propagates and stops the remaining ones.
 */
using Zalsatix.PDFFlow.Core.Utility;

namespace Zalsatix.PDFFlow.Core.Events
{
	internal sealed class InProcessPublicationStrategy : IPublicationStrategy
	{
		private readonly IEventHandlerContainer _container;

		public InProcessPublicationStrategy(IEventHandlerContainer container)
		{
			Precondition.NotNull(container);

			_container = container;
		}

		public void Publish<T>(T eventData) where T : class
		{
			Precondition.NotNull(eventData);

			foreach (var handler in _container.GetAll<T>())
			{
				handler.Handle(eventData);
			}
		}
	}
}
