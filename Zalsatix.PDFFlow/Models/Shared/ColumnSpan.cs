/*
 * ColumnSpan records that one table cell covers columns StartIndex to EndIndex, both inclusive, in
 * a single row, plus a laid-out size.
 */
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal class ColumnSpan
    {
        internal TableCell Cell { get; set; }
        internal int StartIndex { get; set; }
        internal int EndIndex { get; set; }
        internal int RowIndex { get; set; }

        internal XSize Size { get; private set; }

        /// <summary>
        /// Stores the size and returns it, so a caller can assign and use it in one step.
        /// </summary>
        internal XSize SetSize(XUnit width, XUnit height)
        {
            Size = new XSize(width, height);
            return Size;
        }

        internal bool Contains(int rowIndex, int colIndex) => colIndex >= StartIndex && colIndex <= EndIndex && rowIndex == RowIndex;

        internal bool IsEndingCol(int colIndex) => EndIndex == colIndex;
        public bool IsStartingCol(int colIndex) => StartIndex == colIndex;
    }
}
