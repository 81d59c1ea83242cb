/*
 * RowSpan records that one table cell, in column CellIndex, spans rows from RowStart to RowEnd,
 * with its layout envelope.
 */
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal class RowSpan
    {
        internal int CellIndex { get; set; }
        internal TableCell Cell { get; set; }

        
        internal int RowStart { get; set; }
        internal int RowEnd { get; set; }

        internal LayoutEnvelope CellInfo { get; set; }

        /// <summary>
        /// Treats RowEnd as inclusive and checks the column too.
        /// </summary>
        internal bool Contains(int rowIndex, int colIndex) => rowIndex >= RowStart && rowIndex <= RowEnd && CellIndex == colIndex;

        /// <summary>
        /// Treats RowEnd as exclusive and ignores the column.
        /// </summary>
        internal bool Contains(int rowIndex) => rowIndex >= RowStart && rowIndex < RowEnd;

        internal bool IsEndingRow(int rowIndex) => RowEnd == rowIndex;
    }
}
