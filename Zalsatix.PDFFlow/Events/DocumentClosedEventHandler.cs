/*
 * Reacts to each DocumentClosed event by calling Clear on the outline service given to its
 * constructor; the event carries no data, so nothing from it is used.
 */
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Events.Data;
using Zalsatix.PDFFlow.Infrastructure.Services;

namespace Zalsatix.PDFFlow.Events
{
    internal class DocumentClosedEventHandler : IEventHandler<DocumentClosed>
    {
        private readonly IOutlineService _outlineService;

        public DocumentClosedEventHandler(IOutlineService outlineService)
        {
            _outlineService = outlineService;
        }

        public void Handle(DocumentClosed eventData)
        {
            _outlineService.Clear();
        }
    }
}
