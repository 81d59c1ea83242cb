using System;
using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Layouting.Tables
{
    /// <summary>
    /// Lays a table out row by row. Each row is as high as its tallest cell, and a cell that spans
    /// rows makes the last of them taller when it needs more room; rows joined by a row span stay
    /// on one page. The cells' content is laid out by the paragraph, image and table layouters in
    /// fixed cell contexts. When the next rows do not fit, the rows placed so far go out as one
    /// part and the table goes on in the next context, with the header rows repeated when the
    /// table asks for it. Footer rows close the last part. A table wider than its area is spread:
    /// its columns go into slices (the columns per page the table gives, or as many as fit when
    /// the automatic spread is on), and every part of rows is laid out once per slice, each on a
    /// page of its own; without a spread the columns are narrowed to fit.
    /// </summary>
    internal class TableLayouter : BaseLayouter<Table>
    {
        private readonly ILayoutProvider _layoutProvider;
        private Table _table;
        private int _nextRow;
        private int _partEnd;
        private bool _partHasFooter;
        private int _slice;
        private bool _isFirstPart = true;

        public TableLayouter(ILayoutProvider layoutProvider)
        {
            _layoutProvider = layoutProvider;
        }

        public override LayoutResult GetNextLayout(object item, LayoutingContext layoutingContext)
        {
            var table = ToItemType(item);
            if (layoutingContext == null)
                throw new ArgumentNullException(nameof(layoutingContext));

            // A repeated call for the same table continues with the first row not yet placed, or
            // with the next slice of the rows placed last.
            if (!ReferenceEquals(table, _table))
            {
                _table = table;
                _nextRow = 0;
                _slice = 0;
                _isFirstPart = true;
            }

            var area = layoutingContext.WorkArea;
            var grid = new ColumnGrid(table, area.Width - table.Margins.Horizontal, !layoutingContext.Fixed);
            var free = area.Width - table.Margins.Horizontal - grid.SliceWidth(_slice);
            var alignment = table.HorizontalAlignment;
            var left = area.Left + table.Margins.Left.GetValueOrDefault()
                + (free <= 0 ? 0 : alignment == HorizontalAlignment.Center ? free / 2 : alignment == HorizontalAlignment.Right ? free : 0);
            var top = area.Top + table.Margins.Top.GetValueOrDefault();
            var bottom = area.Bottom;
            grid.Place(left, _slice);

            var unit = new TableLayoutUnit { ContentItem = table };
            var y = top;
            var showHeaders = table.ShowHeaders && table.HeaderRows.Count > 0 && (_nextRow == 0 || table.RepeatHeaders);
            if (showHeaders)
                unit.HeaderLayouts = LayoutRows(table.HeaderRows, 0, table.HeaderRows.Count, grid, ref y, layoutingContext);

            if (_slice == 0)
            {
                // The first slice decides which rows make this part; the other slices repeat them.
                _partEnd = _nextRow;
                while (_partEnd < table.Rows.Count)
                {
                    var groupEnd = GetGroupEnd(table.Rows, _partEnd);
                    for (var i = _partEnd; i < groupEnd; i++)
                    {
                        table.Rows[i].Index = i;
                        table.OnRowLayout(new TableRowLayoutEventArgs { Row = table.Rows[i], Context = layoutingContext, CurrentPage = layoutingContext.PageNumber });
                    }
                    var groupY = y;
                    var rows = LayoutRows(table.Rows, _partEnd, groupEnd, grid, ref groupY, layoutingContext);
                    if (groupY > bottom)
                        break;
                    unit.RowLayouts.AddRange(rows);
                    y = groupY;
                    _partEnd = groupEnd;
                }

                _partHasFooter = false;
                if (_partEnd >= table.Rows.Count && table.FooterRows.Count > 0)
                {
                    var footerY = y;
                    LayoutRows(table.FooterRows, 0, table.FooterRows.Count, grid, ref footerY, layoutingContext);
                    // Footer rows that do not fit go on to the next part.
                    _partHasFooter = footerY <= bottom;
                }
            }
            else
                unit.RowLayouts.AddRange(LayoutRows(table.Rows, _nextRow, _partEnd, grid, ref y, layoutingContext));

            var complete = _partEnd >= table.Rows.Count && (table.FooterRows.Count == 0 || _partHasFooter);
            if (_partHasFooter)
                unit.FooterLayouts = LayoutRows(table.FooterRows, 0, table.FooterRows.Count, grid, ref y, layoutingContext);

            var snapshot = new TableLayoutSnapshot(table, unit) { Context = layoutingContext };
            var result = new LayoutResult(snapshot);

            if (_partEnd == _nextRow && !_partHasFooter && !complete)
            {
                // Not even one row fits here; nothing of this part is drawn.
                if (layoutingContext.Fixed)
                    throw new NotEnoughSpaceException("The table row does not fit in the area of the table.");
                result.NotEnoughArea();
                return result;
            }

            var height = y - top;
            unit.WorkArea = new LayoutEnvelope(left, top, grid.SliceWidth(_slice), height, table.Margins);
            var last = complete && _slice == grid.SliceCount - 1;
            unit.ContentItemPart = _isFirstPart ? (last ? ContentItemPart.All : ContentItemPart.Beginning) : (last ? ContentItemPart.End : ContentItemPart.Middle);
            unit.Snapshot = snapshot;
            snapshot.Unit = unit;
            _isFirstPart = false;

            if (_slice < grid.SliceCount - 1)
            {
                _slice++;
                result.PendingForNewContext();
                return result;
            }

            _slice = 0;
            _nextRow = _partEnd;
            if (complete)
            {
                layoutingContext.ShrinkWorkArea(height + table.Margins.Vertical);
                result.Complete();
            }
            else
                result.PendingForNewContext();

            return result;
        }

        /// <summary>
        /// The end (exclusive) of the rows that must stay together with the given first row,
        /// because row spans join them.
        /// </summary>
        private static int GetGroupEnd(IList<TableRow> rows, int first)
        {
            var end = first + 1;
            for (var i = first; i < end && i < rows.Count; i++)
                foreach (var cell in rows[i].Cells)
                    end = Math.Max(end, i + Math.Max(1, cell.RowSpan));
            return Math.Min(end, rows.Count);
        }

        /// <summary>
        /// Lays out the rows from first to end (exclusive) one under another from y. A cell that
        /// spans rows belongs to its first row, covers the cells under it (they only hold the
        /// place), and its height runs to the bottom of its last row, which grows when the cell
        /// needs more room than the rows give it. Only the cells of the grid's slice are kept.
        /// </summary>
        private List<TableRowLayoutUnit> LayoutRows(IList<TableRow> rows, int first, int end, ColumnGrid grid, ref float y,
            LayoutingContext context)
        {
            var units = new List<TableRowLayoutUnit>();
            var coveredTo = Enumerable.Repeat(-1, grid.Widths.Length).ToArray();
            var spans = new List<(TableCellLayoutUnit Cell, float Top, int LastRow)>();

            for (var r = first; r < end; r++)
            {
                var row = rows[r];
                var rowUnit = new TableRowLayoutUnit { Row = row };
                var cells = new List<TableCellLayoutUnit>();
                var height = Math.Max(Points(row.MinHeight), Points(row.Height));
                var column = 0;

                foreach (var cell in row.Cells)
                {
                    if (column >= grid.Widths.Length)
                        break;
                    var span = Math.Max(1, cell.ColSpan);
                    if (coveredTo[column] >= r)
                    {
                        column += span;
                        continue;
                    }

                    cell.RowIndex = row.Index;
                    cell.CellIndex = column;
                    var cellUnit = LayoutCell(cell, grid.Lefts[column], y, grid.SpanWidth(column, span), context);
                    var lastRow = Math.Min(end, r + Math.Max(1, cell.RowSpan)) - 1;
                    if (lastRow > r)
                    {
                        spans.Add((cellUnit, y, lastRow));
                        for (var c = column; c < column + span && c < coveredTo.Length; c++)
                            coveredTo[c] = lastRow;
                    }
                    else
                    {
                        height = Math.Max(height, cellUnit.WorkArea.Height);
                        cells.Add(cellUnit);
                    }
                    if (grid.SliceOf[column] == grid.Slice)
                        rowUnit.CellLayouts.Add(cellUnit);
                    column += span;
                }

                var ending = spans.Where(s => s.LastRow == r).ToList();
                foreach (var s in ending)
                    height = Math.Max(height, s.Top + s.Cell.WorkArea.Height - y);
                foreach (var cellUnit in cells)
                    FitHeight(cellUnit, height);
                foreach (var s in ending)
                {
                    FitHeight(s.Cell, y + height - s.Top);
                    spans.Remove(s);
                }

                rowUnit.Height = height;
                units.Add(rowUnit);
                y += height;
            }

            return units;
        }

        /// <summary>
        /// Gives the cell the height of its row (or rows), moving its content down as the cell's
        /// vertical alignment says.
        /// </summary>
        private static void FitHeight(TableCellLayoutUnit cellUnit, float height)
        {
            var free = height - cellUnit.WorkArea.Height;
            var alignment = cellUnit.CellInfo.Style?.VerticalAlignment;
            var shift = alignment == VerticalAlignment.Center ? free / 2 : alignment == VerticalAlignment.Bottom ? free : 0;
            if (shift > 0)
            {
                foreach (var content in cellUnit.ContentLayouts)
                    Shift(content, shift);
            }
            cellUnit.WorkArea = cellUnit.WorkArea.FromHeight(height);
        }

        /// <summary>
        /// Moves a laid-out unit down; a nested table moves with all its cells.
        /// </summary>
        private static void Shift(LayoutUnit unit, float dy)
        {
            unit.WorkArea = unit.WorkArea.Offset(0, dy);
            if (!(unit is TableLayoutUnit table))
                return;
            var rows = (table.HeaderLayouts ?? Enumerable.Empty<TableRowLayoutUnit>()).Concat(table.RowLayouts)
                .Concat(table.FooterLayouts ?? Enumerable.Empty<TableRowLayoutUnit>());
            foreach (var cell in rows.SelectMany(r => r.CellLayouts))
            {
                cell.WorkArea = cell.WorkArea.Offset(0, dy);
                cell.AbsolutePosition = new XPoint(cell.AbsolutePosition.X, cell.AbsolutePosition.Y + dy);
                foreach (var content in cell.ContentLayouts)
                    Shift(content, dy);
            }
        }

        private TableCellLayoutUnit LayoutCell(TableCell cell, float left, float top, float width, LayoutingContext context)
        {
            var style = cell.Style;
            var margin = style?.Margin ?? Box.Empty;
            var padding = style?.Padding ?? Box.Empty;
            var contentTop = top + margin.Top.GetValueOrDefault() + padding.Top.GetValueOrDefault();
            var cellContext = new LayoutingContext
            {
                WorkArea = new LayoutEnvelope(left + margin.Left.GetValueOrDefault() + padding.Left.GetValueOrDefault(), contentTop,
                    width - margin.Horizontal - padding.Horizontal, context.Page?.Height ?? float.MaxValue),
                Fixed = true,
                IsCell = true,
                PageNumber = context.PageNumber,
                Parent = context
            };

            var cellUnit = new TableCellLayoutUnit { CellInfo = cell };
            foreach (var content in cell.Content ?? Enumerable.Empty<IContentItem>())
            {
                var result = _layoutProvider.GetLayouterFor(content).GetNextLayout(content, cellContext);
                result.ThrowIfFailed();
                if (result.Snapshot.Unit != null)
                {
                    result.Snapshot.Unit.ContentItem ??= content;
                    cellUnit.ContentLayouts.Add(result.Snapshot.Unit);
                }
            }

            var contentHeight = cellContext.WorkArea.Top - contentTop;
            var height = Math.Max(Points(style?.MinHeight ?? XUnit.Null), contentHeight + margin.Vertical + padding.Vertical);
            cellUnit.WorkArea = new LayoutEnvelope(left, top, width, height, margin);
            cellUnit.AbsolutePosition = new XPoint(left, top);
            return cellUnit;
        }

        private static float Points(XUnit value) => value.IsNull() ? 0 : value.Point;

        /// <summary>
        /// The table's column widths and the slices its columns are spread over, with the left
        /// edge of every column in the slice being laid out.
        /// </summary>
        private sealed class ColumnGrid
        {
            private readonly List<int> _sliceStarts = new List<int> { 0 };

            /// <summary>
            /// Absolute widths are kept, percent widths are shares of the table's width (of the
            /// area's width in a spread given by columns per page), and the columns without a
            /// width share what is left equally, within their slice in such a spread. Without a
            /// spread, columns wider together than the area are narrowed to fit it.
            /// </summary>
            public ColumnGrid(Table table, float available, bool canSpread)
            {
                var count = table.Columns.Count;
                var perPage = canSpread ? table.MultipageSpreadColumnsPerPage : null;
                if (perPage != null && perPage.Count > 0)
                {
                    Widths = new float[count];
                    var start = 0;
                    foreach (var columns in perPage.Select(c => (int)c).Append(count))
                    {
                        var slice = Math.Min(columns, count - start);
                        if (slice <= 0)
                            break;
                        Share(table.Columns.Skip(start).Take(slice).Select(c => c.Width).ToArray(), available).CopyTo(Widths, start);
                        start += slice;
                        if (start < count)
                            _sliceStarts.Add(start);
                    }
                }
                else
                {
                    XUnit availableUnit = available;
                    var tableWidth = table.Width.IsNull() || table.Width == 0 ? available : availableUnit.TryConvertFromPercent(table.Width);
                    Widths = Share(table.Columns.Select(c => c.Width).ToArray(), tableWidth);
                    if (canSpread && table.AutomaticMultipageSpreadMode)
                    {
                        float sliceWidth = 0;
                        for (var i = 0; i < count; i++)
                        {
                            if (sliceWidth > 0 && sliceWidth + Widths[i] > available)
                            {
                                _sliceStarts.Add(i);
                                sliceWidth = 0;
                            }
                            sliceWidth += Widths[i];
                        }
                    }
                    else if (Widths.Sum() > available && available > 0)
                    {
                        var factor = available / Widths.Sum();
                        for (var i = 0; i < count; i++)
                            Widths[i] *= factor;
                    }
                }

                SliceOf = new int[count];
                for (var s = 0; s < _sliceStarts.Count; s++)
                    for (var i = _sliceStarts[s]; i < count; i++)
                        SliceOf[i] = s;
                Lefts = new float[count];
            }

            public float[] Widths { get; }

            public int[] SliceOf { get; }

            public float[] Lefts { get; }

            public int Slice { get; private set; }

            public int SliceCount => _sliceStarts.Count;

            public float SliceWidth(int slice) => Widths.Where((w, i) => SliceOf[i] == slice).Sum();

            /// <summary>
            /// Sets the left edges: each slice starts at the given left.
            /// </summary>
            public void Place(float left, int slice)
            {
                Slice = slice;
                for (var i = 0; i < Widths.Length; i++)
                    Lefts[i] = i == 0 || SliceOf[i] != SliceOf[i - 1] ? left : Lefts[i - 1] + Widths[i - 1];
            }

            /// <summary>
            /// The width of a cell that spans columns, cut at the end of its slice.
            /// </summary>
            public float SpanWidth(int column, int span) =>
                Widths.Skip(column).Take(span).Where((w, i) => SliceOf[column + i] == SliceOf[column]).Sum();

            private static float[] Share(XUnit[] widths, float total)
            {
                XUnit totalUnit = total;
                var result = widths.Select(w => w.IsNull() || w == 0 ? 0f : totalUnit.TryConvertFromPercent(w)).ToArray();
                var unset = result.Count(w => w == 0);
                if (unset > 0)
                {
                    var share = Math.Max(0, total - result.Sum()) / unset;
                    for (var i = 0; i < result.Length; i++)
                        if (result[i] == 0)
                            result[i] = share;
                }
                return result;
            }
        }
    }
}
