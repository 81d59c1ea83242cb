/*
 * Turns each OutlineCreated event into an outline element by passing its level, top, left and
 * caption unchanged to the outline service given to the constructor.
 */
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Events.Data;
using Zalsatix.PDFFlow.Infrastructure.Services;

namespace Zalsatix.PDFFlow.Events
{
    internal class OutlineCreateEventHandler : IEventHandler<OutlineCreated>
    {
        private readonly IOutlineService _outlineService;

        public OutlineCreateEventHandler(IOutlineService outlineService)
        {
            _outlineService = outlineService;
        }

        public void Handle(OutlineCreated eventData)
        {
            // Because of the null-conditional call, a handler built with a null service ignores
            // the event instead of throwing.
            _outlineService?.CreateOutlineElement(eventData.Level, eventData.Top, eventData.Left, eventData.Caption);
        }
    }
}
