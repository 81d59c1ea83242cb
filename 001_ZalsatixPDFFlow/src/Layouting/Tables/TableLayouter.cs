using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Layouting.Tables
{
    /// <summary>
    /// Lays a table out row by row. Each row is as high as its tallest cell; the cells' content is
    /// laid out by the paragraph, image and table layouters in fixed cell contexts. When the next
    /// row does not fit, the rows placed so far go out as one part and the table goes on in the
    /// next context, with the header rows repeated when the table asks for it. Footer rows close
    /// the last part.
    /// </summary>
    internal class TableLayouter : BaseLayouter<Table>
    {
        private readonly ILayoutProvider _layoutProvider;
        private Table _table;
        private int _nextRow;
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

            // A repeated call for the same table continues with the first row not yet placed.
            if (!ReferenceEquals(table, _table))
            {
                _table = table;
                _nextRow = 0;
                _isFirstPart = true;
            }

            var area = layoutingContext.WorkArea;
            var columns = GetColumnWidths(table, area.Width);
            var left = area.Left + table.Margins.Left.GetValueOrDefault();
            var top = area.Top + table.Margins.Top.GetValueOrDefault();
            var bottom = area.Bottom;

            var unit = new TableLayoutUnit { ContentItem = table };
            var y = top;
            var showHeaders = table.ShowHeaders && table.HeaderRows.Count > 0 && (_isFirstPart || table.RepeatHeaders);
            if (showHeaders)
                unit.HeaderLayouts = LayoutRows(table.HeaderRows, columns, left, ref y, bottom, layoutingContext, out _);

            var placed = 0;
            while (_nextRow < table.Rows.Count)
            {
                var row = table.Rows[_nextRow];
                row.Index = _nextRow;
                table.OnRowLayout(new TableRowLayoutEventArgs { Row = row, Context = layoutingContext, CurrentPage = layoutingContext.PageNumber });
                var rowY = y;
                var rowUnit = LayoutRow(row, columns, left, rowY, layoutingContext);
                if (rowY + rowUnit.Height > bottom)
                    break;
                unit.RowLayouts.Add(rowUnit);
                y += rowUnit.Height;
                _nextRow++;
                placed++;
            }

            var complete = _nextRow >= table.Rows.Count;
            if (complete && table.FooterRows.Count > 0)
            {
                var footerY = y;
                unit.FooterLayouts = LayoutRows(table.FooterRows, columns, left, ref footerY, bottom, layoutingContext, out var footerFits);
                if (footerFits)
                    y = footerY;
                else
                {
                    // The footer rows go on to the next part.
                    unit.FooterLayouts = null;
                    complete = false;
                }
            }

            var snapshot = new TableLayoutSnapshot(table, unit) { Context = layoutingContext };
            var result = new LayoutResult(snapshot);

            if (placed == 0 && !complete)
            {
                // Not even one row fits here; nothing of this part is drawn.
                if (layoutingContext.Fixed)
                    throw new NotEnoughSpaceException("The table row does not fit in the area of the table.");
                result.NotEnoughArea();
                return result;
            }

            var height = y - top;
            unit.WorkArea = new LayoutEnvelope(left, top, columns.Sum(), height, table.Margins);
            unit.ContentItemPart = _isFirstPart ? (complete ? ContentItemPart.All : ContentItemPart.Beginning) : (complete ? ContentItemPart.End : ContentItemPart.Middle);
            unit.Snapshot = snapshot;
            snapshot.Unit = unit;
            _isFirstPart = false;

            if (complete)
            {
                layoutingContext.ShrinkWorkArea(height + table.Margins.Vertical);
                result.Complete();
            }
            else
                result.PendingForNewContext();

            return result;
        }

        private List<TableRowLayoutUnit> LayoutRows(IList<TableRow> rows, float[] columns, float left, ref float y, float bottom,
            LayoutingContext context, out bool fits)
        {
            var units = new List<TableRowLayoutUnit>();
            var top = y;
            foreach (var row in rows)
            {
                var rowUnit = LayoutRow(row, columns, left, y, context);
                units.Add(rowUnit);
                y += rowUnit.Height;
            }
            fits = y <= bottom || units.Count == 0;
            if (!fits)
                y = top;
            return units;
        }

        /// <summary>
        /// Places the row's cells side by side, each over as many columns as it spans, and makes
        /// them all as high as the tallest.
        /// </summary>
        private TableRowLayoutUnit LayoutRow(TableRow row, float[] columns, float left, float top, LayoutingContext context)
        {
            var rowUnit = new TableRowLayoutUnit { Row = row };
            var column = 0;
            var x = left;
            var height = Math.Max(Points(row.MinHeight), Points(row.Height));

            for (var i = 0; i < row.Cells.Count && column < columns.Length; i++)
            {
                var cell = row.Cells[i];
                cell.RowIndex = row.Index;
                cell.CellIndex = column;
                var span = Math.Max(1, cell.ColSpan);
                var width = columns.Skip(column).Take(span).Sum();
                column += span;

                var cellUnit = LayoutCell(cell, x, top, width, context);
                height = Math.Max(height, cellUnit.WorkArea.Height);
                rowUnit.CellLayouts.Add(cellUnit);
                x += width;
            }

            foreach (var cellUnit in rowUnit.CellLayouts)
            {
                var free = height - cellUnit.WorkArea.Height;
                var alignment = cellUnit.CellInfo.Style?.VerticalAlignment;
                var shift = alignment == VerticalAlignment.Center ? free / 2 : alignment == VerticalAlignment.Bottom ? free : 0;
                if (shift > 0)
                {
                    foreach (var content in cellUnit.ContentLayouts)
                        content.WorkArea = content.WorkArea.Offset(0, shift);
                }
                cellUnit.WorkArea = cellUnit.WorkArea.FromHeight(height);
            }

            rowUnit.Height = height;
            return rowUnit;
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
                var result = _layoutProvider.GetLayouter(content.GetType())?.GetNextLayout(content, cellContext)
                    ?? throw new InvalidOperationException($"No layouter is registered for {content.GetType().FullName}.");
                if (result.State == LayoutState.Exception)
                    ExceptionDispatchInfo.Capture(result.Exception).Throw();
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

        /// <summary>
        /// Absolute column widths are kept, percent widths are shares of the table's width, and the
        /// columns without a width share what is left equally.
        /// </summary>
        private static float[] GetColumnWidths(Table table, float areaWidth)
        {
            var available = areaWidth - table.Margins.Horizontal;
            XUnit availableUnit = available;
            var tableWidth = table.Width.IsNull() || table.Width == 0 ? available : availableUnit.TryConvertFromPercent(table.Width);
            XUnit tableWidthUnit = tableWidth;

            var widths = table.Columns.Select(c => c.Width.IsNull() || c.Width == 0 ? 0f : tableWidthUnit.TryConvertFromPercent(c.Width)).ToArray();
            var unset = widths.Count(w => w == 0);
            if (unset > 0)
            {
                var share = Math.Max(0, tableWidth - widths.Sum()) / unset;
                for (var i = 0; i < widths.Length; i++)
                    if (widths[i] == 0)
                        widths[i] = share;
            }
            return widths;
        }

        private static float Points(XUnit value) => value.IsNull() ? 0 : value.Point;
    }
}
