using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// A run of text or an inline image within one line; its work area is relative to the line.
    /// </summary>
    internal class LayoutUnitBlock
    {
        public LayoutEnvelope WorkArea { get; set; }

        /// <summary>
        /// The text of the block; null for an empty block.
        /// </summary>
        public object Content { get; set; }

        public ParagraphElement Element { get; set; }

        /// <summary>
        /// The outline element a table-of-contents row links to.
        /// </summary>
        public object Destination { get; set; }

        public float Baseline { get; set; }

        public float XHeight { get; set; }

        public float WordSpace { get; set; }
    }
}
