/*
 * SpanInformation keeps the row and column spans of one table in two lists. The Add methods
 * register a cell's span once per cell and start position, and the lookups search those lists for
 * the span that covers a given row and column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal class SpanInformation
    {
        readonly List<RowSpan> _rowSpans = new List<RowSpan>();
        readonly List<ColumnSpan> _colSpans = new List<ColumnSpan>();

        internal RowSpan GetRowSpan(int rowIndex, int colIndex) => _rowSpans.FirstOrDefault(x => x.Contains(rowIndex, colIndex));

        internal ColumnSpan GetColSpan(int rowIndex, int colIndex) => _colSpans.FirstOrDefault(x => x.Contains(rowIndex, colIndex));
        
        /// <summary>
        /// A second call for the same cell and start row returns the existing span. RowEnd is one
        /// past the last row: start 2 with RowSpan 3 gives RowEnd 5, which the one-argument
        /// Contains treats as rows 2 to 4.
        /// </summary>
        internal RowSpan AddRowSpan(int rowIndex, Zalsatix.PDFFlow.Models.Content.TableCell cell)
        {
            var existingSpan = _rowSpans.FirstOrDefault(x => x.Cell == cell && x.RowStart == rowIndex);

            if (existingSpan != null) return existingSpan;

            var newSpan = new RowSpan { Cell = cell, CellIndex = cell.CellIndex, RowStart = rowIndex, RowEnd = rowIndex + cell.RowSpan };
            _rowSpans.Add(newSpan);

            return newSpan;
        }

        /// <summary>
        /// Like AddRowSpan, but RowEnd is the last row itself: start 2 with RowSpan 3 gives RowEnd
        /// 4, which fits the inclusive two-argument Contains.
        /// </summary>
        internal RowSpan AddRowSpanAdv(int rowIndex, Zalsatix.PDFFlow.Models.Content.TableCell cell)
        {
            var existingSpan = _rowSpans.FirstOrDefault(x => x.Cell == cell && x.RowStart == rowIndex);

            if (existingSpan != null) return existingSpan;

            var newSpan = new RowSpan { Cell = cell, CellIndex = cell.CellIndex, RowStart = rowIndex, RowEnd = rowIndex + cell.RowSpan - 1 };
            _rowSpans.Add(newSpan);

            return newSpan;
        }

        /// <summary>
        /// Existing spans are matched by cell and start column only, not row. EndIndex is
        /// inclusive: start column 1 with ColSpan 3 gives EndIndex 3.
        /// </summary>
        internal ColumnSpan AddColSpan(int rowIndex, int colIndex, Zalsatix.PDFFlow.Models.Content.TableCell cell)
        {
            var existingSpan = _colSpans.FirstOrDefault(x => x.Cell == cell && x.StartIndex == colIndex);

            if (existingSpan != null) return existingSpan;

            var newSpan = new ColumnSpan { Cell = cell, StartIndex = colIndex, EndIndex = colIndex + cell.ColSpan - 1, RowIndex = rowIndex };
            _colSpans.Add(newSpan);

            return newSpan;
        }

        /// <summary>
        /// Yields spans whose range includes the row, with RowEnd exclusive, whatever the column.
        /// </summary>
        public IEnumerable<RowSpan> GetRowSpans(int rowIndex) => _rowSpans.Where(x => x.Contains(rowIndex));

        public IEnumerable<ColumnSpan> GetColSpans(int rowIndex, int colIndex) => _colSpans.Where(x => x.Contains(rowIndex, colIndex));
    }    
}
