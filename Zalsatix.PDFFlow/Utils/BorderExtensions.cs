using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Utils
{
    internal static class BorderExtensions
    {
        /// <summary>
        /// True when at least one side would show: it has a positive width, a stroke other than
        /// None and a visible colour.
        /// </summary>
        internal static bool IsRendering(this Border border) =>
            IsRendering(border.Left) || IsRendering(border.Top) || IsRendering(border.Right) || IsRendering(border.Bottom);

        private static bool IsRendering(BorderSide side) =>
            side.Width.HasValue && side.Width.Value.HasValue() && side.Width.Value > 0 &&
            side.Stroke.HasValue && side.Stroke != Stroke.None &&
            side.Color.HasValue && !side.Color.Value.IsTransparent;
    }
}
