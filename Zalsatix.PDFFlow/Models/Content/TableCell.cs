using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A cell of a table row. RowIndex and CellIndex are filled in during layout and are -1 while
    /// formatting runs.
    /// </summary>
    internal sealed class TableCell
    {
        /// <summary>
        /// Contents within table cell
        /// </summary>
        public ICollection<IContentItem> Content { get; set; }

        /// <summary>
        /// Get current row index
        /// Is calculated during layouting so duing table formating is -1.
        /// </summary>
        public int RowIndex { get; internal set; }

        /// <summary>
        /// Get current table cell index in current row
        /// Is calculated during layouting so during the table formating is -1.
        /// </summary>
        public int CellIndex { get; internal set; }

        /// <summary>
        /// This cell's ColSpan
        /// </summary>
        public int ColSpan { get; set; }

        /// <summary>
        /// This cell's RowSpan.
        /// </summary>
        public int RowSpan { get; set; }

        /// <summary>
        /// The cell's style
        /// </summary>
        public TableCellStyle Style { get; set; }

        /// <summary>
        /// Any user data attached to cell.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Reference to a column.
        /// </summary>
        internal TableColumn Column { get; set; }

        /// <summary>
        /// Reference to a row
        /// </summary>
        internal TableRow Row { get; set; }

        internal TableCell (
            ICollection<IContentItem> content,
            int rowIndex,
            int cellIndex,
            int colSpan,
            int rowSpan,
            TableCellStyle style,
            object tag,
            TableColumn column,
            TableRow row)
        {
            Content = content;
            RowIndex = rowIndex;
            CellIndex = cellIndex; ;
            ColSpan = colSpan;
            RowSpan = rowSpan;
            Style = style;
            Tag = tag;
            Column = column;
            Row = row;
        }
    }
}
