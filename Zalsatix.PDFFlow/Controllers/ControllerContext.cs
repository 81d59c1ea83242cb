using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Controllers
{
    /// <summary>
    /// State shared by the controllers while one document is processed.
    /// </summary>
    internal class ControllerContext
    {
        public ControllerContext(IDocument document)
        {
            // Document is fixed at creation; LayoutingContext may be set later.
            Document = document;
        }

        public IDocument Document { get; }
        
        /// <summary>
        /// Layouting context.
        /// It used to get and set values associated with document.
        /// </summary>
        public LayoutingContext LayoutingContext { get; set; }
    }
}
