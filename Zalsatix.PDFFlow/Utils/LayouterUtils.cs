using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Utils
{
    /// <summary>
    /// Shared steps of the layouters.
    /// </summary>
    internal static class LayouterUtils
    {
        /// <summary>
        /// Finishes a simple unit of unit.Size: places it at the top-left of the context's work
        /// area inside the item's margins and completes the result. When the unit is taller than
        /// the area left, the unit is dropped and the result reports NotEnoughArea. An inline unit
        /// sits inside a paragraph line, which takes care of the height, so it leaves the context's
        /// work area as it is; any other unit uses up its height and margins.
        /// </summary>
        public static void AdjustLayoutResult(LayoutingContext context, LayoutUnit unit, LayoutResult result, bool inline)
        {
            var margins = unit.ContentItem?.Margins ?? Models.Shared.Box.Empty;
            float width = unit.Size.Width;
            float height = unit.Size.Height;
            var fullHeight = height + margins.Vertical;

            if (fullHeight > context.WorkArea.Height)
            {
                result.Snapshot.Unit = null;
                result.NotEnoughArea();
                return;
            }

            unit.WorkArea = new LayoutEnvelope(context.WorkArea.Left + margins.Left.GetValueOrDefault(),
                                               context.WorkArea.Top + margins.Top.GetValueOrDefault(),
                                               width, height, margins);

            if (!inline)
                context.ShrinkWorkArea(fullHeight);

            result.Complete();
        }
    }
}
