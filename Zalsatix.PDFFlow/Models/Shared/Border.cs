using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Core.Utility;

namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// Four border sides. Horizontal and Vertical add the effective widths of opposite sides.
    /// </summary>
    internal readonly struct Border : IValidate
    {
        /// <summary>
        ///     Creates the instance of the border information
        /// </summary>
        internal Border(BorderSide left, BorderSide top, BorderSide right, BorderSide bottom, bool repeatVerticalBordersOnSplit)
        {
            // Each side is rebuilt from LineWidth rather than Width, so the double-stroke factor
            // is applied only once, when Width is read.
            Left = new BorderSide(left.LineWidth, left.Stroke, left.Color);
            Top = new BorderSide(top.LineWidth, top.Stroke, top.Color);
            Right = new BorderSide(right.LineWidth, right.Stroke, right.Color);
            Bottom = new BorderSide(bottom.LineWidth, bottom.Stroke, bottom.Color);
            RepeatVerticalBordersOnSplit = repeatVerticalBordersOnSplit;
        }

        /// <summary>
        ///     The top border
        /// </summary>
        public BorderSide Top { get; }

        /// <summary>
        ///     The bottom border
        /// </summary>
        public BorderSide Bottom { get; }

        /// <summary>
        ///     The height of the vertical borders of the box
        /// </summary>
        public XUnit Vertical => Top.Width.GetValueOrDefault() + Bottom.Width.GetValueOrDefault();

        /// <summary>
        ///     The left border
        /// </summary>
        public BorderSide Left { get; }

        /// <summary>
        ///     The right border
        /// </summary>
        public BorderSide Right { get; }

        /// <summary>
        ///     The width of the horizontal borders of the box
        /// </summary>
        public XUnit Horizontal => Left.Width.GetValueOrDefault() + Right.Width.GetValueOrDefault();

        /// <summary>
        /// Tells the layout whether left and right borders are drawn again on each part when
        /// content splits.
        /// </summary>
        public bool RepeatVerticalBordersOnSplit { get; }

        public void Validate([CallerMemberName] string contextMessage = "")
        {
            // With no caller name the messages carry no context prefix.
            var context = string.IsNullOrWhiteSpace(contextMessage) ? string.Empty : contextMessage + ": ";

            // Sides are validated in the order left, top, right, bottom.
            Left.Validate("Border.Left.Width or SetWidth(width) "+ context);
            Top.Validate("Border.Top.Width or SetWidth(width) " + context);
            Right.Validate("Border.Right.Width or SetWidth(width) " + context);
            Bottom.Validate("Border.Bottom.Width or SetWidth(width) " + context);
        }
    }
}
