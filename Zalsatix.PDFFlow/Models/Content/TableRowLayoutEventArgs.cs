using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Event arguments for the table build callbacks like RowLayout.
    /// </summary>
    internal sealed class TableRowLayoutEventArgs
    {
        /// <summary>
        /// Table row
        /// </summary>
        internal TableRow Row { get; set; }

        /// <summary>
        /// Layouting context
        /// </summary>
        internal LayoutingContext Context { get; set; }

        /// <summary>
        /// Current page
        ///
        /// Can be used to alternate rows colors depending on the page.
        /// </summary>
        public uint CurrentPage { get; set; }
    }
}
