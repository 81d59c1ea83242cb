using System;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Layouting
{
    /// <summary>
    /// Lays out a horizontal line: as long as its length (a percent length is a share of the
    /// area's width, no length means the whole width) and as high as its strokes.
    /// </summary>
    internal class LineLayouter : BaseLayouter<Line>
    {
        public override LayoutResult GetNextLayout(object item, LayoutingContext layoutingContext)
        {
            var line = ToItemType(item);
            if (layoutingContext == null)
                throw new ArgumentNullException(nameof(layoutingContext));

            var freeWidth = layoutingContext.WorkArea.Width - line.Margins.Horizontal;
            XUnit freeWidthUnit = freeWidth;
            var length = line.Length.HasValue() && line.Length.Value > 0 ? freeWidthUnit.TryConvertFromPercent(line.Length) : freeWidth;
            length = Math.Min(length, freeWidth);
            float width = line.Width;
            // A double line is two strokes whose centres lie one width apart.
            var height = line.Stroke == Stroke.Double ? 2 * width : width;

            var result = new LayoutResult(line) { Snapshot = { Context = layoutingContext } };
            var unit = new LayoutUnit { ContentItem = line, Size = new XSize(length, height), IsSimple = true };
            result.Snapshot.Unit = unit;

            LayouterUtils.AdjustLayoutResult(layoutingContext, unit, result, false);

            if (result.Snapshot.Unit != null)
            {
                var free = freeWidth - length;
                unit.WorkArea = unit.WorkArea.Offset(line.HorizontalAlignment == HorizontalAlignment.Center ? free / 2
                    : line.HorizontalAlignment == HorizontalAlignment.Right ? free : 0);
                unit.Snapshot = result.Snapshot;
            }

            return result;
        }
    }
}
