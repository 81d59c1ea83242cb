/*
 * Handles NewPageCreated events. Its AppContext property returns the context assigned to it, or
 * otherwise fetches AppContext.Instance on first read and keeps it.
 */
using Zalsatix.PDFFlow.Controllers;
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Events.Data;

namespace Zalsatix.PDFFlow.Events
{
    internal class NewPageCreatedEventHandler : IEventHandler<NewPageCreated>
    {
        private AppContext _appContext;
        public AppContext AppContext
        {
            // If nothing was assigned, the shared instance is cached on first read; assigning null
            // makes the next read fetch AppContext.Instance again.
            get => _appContext ?? (_appContext = AppContext.Instance);
            set => _appContext = value;
        }

        public NewPageCreatedEventHandler(DocumentController documentController)
        {
        }

        public void Handle(NewPageCreated eventData)
        {
            
        }
    }
}
