using Zalsatix.PDFFlow.Models.Document;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// The area one layout step may fill, the page it is on, and the pipes that connect a layouter
    /// pipeline with the controller. A context handed in for the same item keeps the same pipes.
    /// </summary>
    internal class LayoutingContext
    {
        private Page _page;

        /// <summary>
        /// The free area, in page coordinates with the origin at the top-left corner.
        /// </summary>
        public LayoutEnvelope WorkArea { get; set; }

        /// <summary>
        /// A fixed context cannot be exchanged for a new one, so an item that does not fit reports
        /// it instead of asking for the next page.
        /// </summary>
        public bool Fixed { get; set; }

        public bool AutoOffset { get; set; }

        /// <summary>
        /// One-based number of the page the context lies on.
        /// </summary>
        public uint PageNumber { get; set; }

        public LayoutingContext Parent { get; set; }

        /// <summary>
        /// The page setup; a child context without its own takes its parent's.
        /// </summary>
        public Page Page
        {
            get => _page ?? Parent?.Page;
            set => _page = value;
        }

        public bool IsCell { get; set; }

        public bool IsContextGetFromDocumentFlowArea { get; set; }

        public bool IsNewContextFromParent { get; set; }

        public Pipe<LayoutingContext> InputPipe { get; set; }

        public Pipe<LayoutResult> OutputPipe { get; set; }

        /// <summary>
        /// Uses up height from the top of the work area.
        /// </summary>
        public void ShrinkWorkArea(float height)
        {
            WorkArea = WorkArea.FromTop(WorkArea.Top + height).FromHeight(WorkArea.Height - height);
        }
    }
}
