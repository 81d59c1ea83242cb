using Zalsatix.PDFFlow.Builder;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Events arguments for the table build callbacks events like CellCreated
    /// </summary>
    internal sealed class TableCellFormattingArgs
    {
        /// <summary>
        /// Index of the current column
        /// </summary>
        public int ColumnIndex { get; internal set; }

        /// <summary>
        /// Current Cell
        /// </summary>
        public TableCellBuilder Cell { get; internal set; }
    }
}
