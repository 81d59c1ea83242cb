/*
 * Builds the four sides of a border and a repeat-on-split flag through chained setters, then turns
 * them into a Border in Build. A builder starts either from defaults via New or from a copy of an
 * existing Border via FromBorder. Each setter swaps one side for a new BorderSide that keeps
 * whichever of width, stroke and colour it does not change. The per-side width setters clamp to
 * MaxBorderWidth, while the whole-side setters take width, stroke and colour as given. Build
 * checks for negative widths unless the caller turns that check off.
 */
using Zalsatix.PDFFlow.Core.Utility.Exceptions;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using System;

namespace Zalsatix.PDFFlow.Builder
{
    public sealed class BorderBuilder
    {
        /// <summary>
        /// Upper cap applied with Math.Min by the per-side width setters, so 7 becomes 5 and 3
        /// stays 3; nothing here sets a lower bound.
        /// </summary>
        internal const int MaxBorderWidth = 5;
        /// <summary>
        /// The sides have private setters, and this class only ever replaces them with new
        /// BorderSide objects rather than changing one in place.
        /// </summary>
        internal BorderSide Top { get; private set; }
        internal BorderSide Bottom { get; private set; }
        internal BorderSide Left { get; private set; }
        internal BorderSide Right { get; private set; }
        /// <summary>
        /// Passed to Border in Build; it is true after New and copied from the base border after
        /// FromBorder.
        /// </summary>
        public bool RepeatVerticalBordersOnSplit { get; private set; }

        /// <summary>
        /// A new instance on each read, so the four sides never share one object.
        /// </summary>
        private static BorderSide DefaultBorderSide => new BorderSide(UserUtils.StyleSheet.DefaultBorderWidth, Stroke.None, Color.Black);

        /// <summary>
        /// Reached only through New.
        /// </summary>
        private BorderBuilder()
        {
            // Every side starts 0.5 point wide in black with no stroke, so nothing is drawn until
            // a stroke is set.
            Left = Right = Bottom = Top = DefaultBorderSide;
            // Vertical borders repeat on split unless SetRepeatVerticalBordersOnSplit(false) is
            // called.
            RepeatVerticalBordersOnSplit = true;
        }

        /// <summary>
        /// Reached only through FromBorder.
        /// </summary>
        private BorderBuilder(Border baseBorder)
        {
            // Copies each side of the base border, so later setters leave that border unchanged.
            Left = new BorderSide(baseBorder.Left.LineWidth, baseBorder.Left.Stroke, baseBorder.Left.Color);
            Top = new BorderSide(baseBorder.Top.LineWidth, baseBorder.Top.Stroke, baseBorder.Top.Color);
            Right = new BorderSide(baseBorder.Right.LineWidth, baseBorder.Right.Stroke, baseBorder.Right.Color);
            Bottom = new BorderSide(baseBorder.Bottom.LineWidth, baseBorder.Bottom.Stroke, baseBorder.Bottom.Color);
            // The flag is copied too, so a border rebuilt from this one keeps the same split
            // behaviour.
            RepeatVerticalBordersOnSplit = baseBorder.RepeatVerticalBordersOnSplit;
        }

        public static BorderBuilder New() => new BorderBuilder();

        /// <summary>
        /// Lets library code start from an existing Border and change only some sides.
        /// </summary>
        internal static BorderBuilder FromBorder(Border baseBorder) => new BorderBuilder(baseBorder);

        public BorderBuilder SetRepeatVerticalBordersOnSplit(bool value)
        {
            RepeatVerticalBordersOnSplit = value;
            return this;
        }

        /// <summary>
        /// Runs top and bottom first, then left and right, with the same values, all through the
        /// whole-side setters, so the width is not clamped.
        /// </summary>
        public BorderBuilder SetBorders(XUnit? width, Stroke? stroke, Color? color) => SetVerticalBorders(width, stroke, color).SetHorizontalBorders(width, stroke, color);

        /// <summary>
        /// Each given side is copied into a new instance, so the caller's objects are never held by
        /// this builder; RepeatVerticalBordersOnSplit is left as it was.
        /// </summary>
        internal BorderBuilder SetBorders(BorderSide left, BorderSide top, BorderSide right, BorderSide bottom)
        {
            Left = new BorderSide(left.LineWidth, left.Stroke, left.Color);
            Top = new BorderSide(top.LineWidth, top.Stroke, top.Color);
            Right = new BorderSide(right.LineWidth, right.Stroke, right.Color);
            Bottom = new BorderSide(bottom.LineWidth, bottom.Stroke, bottom.Color);
            return this;
        }

        public BorderBuilder SetWidth(XUnit width)
        {
            // Widths above MaxBorderWidth are cut to 5; negative widths pass through and are
            // rejected only by Validate at Build.
            var clampedWidth = Math.Min(width, MaxBorderWidth);
            // Each side keeps its own stroke and colour; only the width is shared.
            Bottom = new BorderSide(clampedWidth, Bottom.Stroke, Bottom.Color);
            Top = new BorderSide(clampedWidth, Top.Stroke, Top.Color);
            Left = new BorderSide(clampedWidth, Left.Stroke, Left.Color);
            Right = new BorderSide(clampedWidth, Right.Stroke, Right.Color);
            return this;
        }

        /// <summary>
        /// Both go through the per-side setters, so (2, 8) gives top and bottom 2 and left and
        /// right 5.
        /// </summary>
        public BorderBuilder SetWidth(XUnit vertical, XUnit horizontal) => SetVerticalWidth(vertical).SetHorizontalWidth(horizontal);

        /// <summary>
        /// Each per-side setter clamps on its own, so (1, 9, 2, 3) gives top 5 and the rest as
        /// given.
        /// </summary>
        public BorderBuilder SetWidth(XUnit left, XUnit top, XUnit right, XUnit bottom) => SetTopWidth(top).SetLeftWidth(left).SetRightWidth(right).SetBottomWidth(bottom);

        /// <summary>
        /// Each call touches a different side, so the order of the chain does not change the
        /// result.
        /// </summary>
        public BorderBuilder SetStroke(Stroke left, Stroke top, Stroke right, Stroke bottom) => SetLeftStroke(left).SetTopStroke(top).SetBottomStroke(bottom).SetRightStroke(right);

        /// <summary>
        /// Arguments go in left, top, right, bottom order, so vertical lands on top and bottom and
        /// horizontal on left and right.
        /// </summary>
        public BorderBuilder SetStroke(Stroke vertical, Stroke horizontal) => SetStroke(horizontal, vertical, horizontal, vertical);

        /// <summary>
        /// One stroke on all four sides, with widths and colours kept.
        /// </summary>
        public BorderBuilder SetStroke(Stroke stroke) => SetStroke(stroke, stroke, stroke, stroke);

        public BorderBuilder SetColor(Color color) => SetColor(color, color, color, color);

        /// <summary>
        /// Same order as SetStroke(vertical, horizontal): vertical colours top and bottom,
        /// horizontal colours left and right.
        /// </summary>
        public BorderBuilder SetColor(Color vertical, Color horizontal) => SetColor(horizontal, vertical, horizontal, vertical);

        /// <summary>
        /// Widths and strokes of every side are kept; only the colours change.
        /// </summary>
        public BorderBuilder SetColor(Color left, Color top, Color right, Color bottom)
        {
            Bottom = new BorderSide(Bottom.LineWidth, Bottom.Stroke, bottom);
            Top = new BorderSide(Top.LineWidth, Top.Stroke, top);
            Left = new BorderSide(Left.LineWidth, Left.Stroke, left);
            Right = new BorderSide(Right.LineWidth, Right.Stroke, right);
            return this;
        }

        /// <summary>
        /// Passing false skips the negative-width check, so the caller must make sure widths are
        /// already valid.
        /// </summary>
        internal Border Build(bool isValidate = true)
        {
            // With validation on, a negative width on any side throws here before any Border is
            // created.
            if (isValidate)
                Validate();
            // The builder's current side objects go into the Border; since later setters replace
            // sides instead of altering them, further calls on this builder leave the built Border
            // unchanged.
            return new Border(Left, Top, Right, Bottom, RepeatVerticalBordersOnSplit);
        }

        /// <summary>
        /// Sides are checked left, top, right, bottom, and the first negative one throws, with its
        /// side named in the message; a width of zero passes.
        /// </summary>
        private void Validate()
        {
            if (Left.Width < 0)
                throw new ArgLessThanZeroException("Border.Left.Width or SetWidth(width)", "Arguments cannot be negative.");
            if (Top.Width < 0)
                throw new ArgLessThanZeroException("Border.Top.Width or SetWidth(width)", "Arguments cannot be negative.");
            if (Right.Width < 0)
                throw new ArgLessThanZeroException("Border.Right.Width or SetWidth(width)", "Arguments cannot be negative.");
            if (Bottom.Width < 0)
                throw new ArgLessThanZeroException("Border.Bottom.Width or SetWidth(width)", "Arguments cannot be negative.");
        }

        /// <summary>
        /// In this class "horizontal" means the left and right sides and "vertical" means top and
        /// bottom.
        /// </summary>
        public BorderBuilder SetHorizontalBorders(XUnit? width, Stroke? stroke, Color? color) => SetLeftBorder(width, stroke, color).SetRightBorder(width, stroke, color);

        /// <summary>
        /// Goes through the per-side setters, so the width is clamped, unlike SetHorizontalBorders.
        /// </summary>
        public BorderBuilder SetHorizontalWidth(float width) => SetLeftWidth(width).SetRightWidth(width);

        public BorderBuilder SetHorizontalStroke(Stroke stroke) => SetLeftStroke(stroke).SetRightStroke(stroke);

        public BorderBuilder SetHorizontalColor(Color value) => SetLeftColor(value).SetRightColor(value);

        /// <summary>
        /// Replaces the whole side with the given nullable values; unlike SetLeftWidth, the width
        /// is not clamped.
        /// </summary>
        public BorderBuilder SetLeftBorder(XUnit? width, Stroke? stroke, Color? color)
        {
            // Null values go to the BorderSide constructor as they are; the previous stroke and
            // colour of this side are not kept.
            Left = new BorderSide(width, stroke, color);
            return this;
        }

        public BorderBuilder SetLeftWidth(XUnit width)
        {
            // For example, 6 becomes 5, while -1 stays -1 until Validate rejects it at Build.
            Left = new BorderSide(Math.Min(width, MaxBorderWidth), Left.Stroke, Left.Color);
            return this;
        }

        public BorderBuilder SetLeftStroke(Stroke stroke)
        {
            Left = new BorderSide(Left.LineWidth, stroke, Left.Color);
            return this;
        }

        public BorderBuilder SetLeftColor(Color color)
        {
            Left = new BorderSide(Left.LineWidth, Left.Stroke, color);
            return this;
        }

        public BorderBuilder SetRightBorder(XUnit? width, Stroke? stroke, Color? color)
        {
            // Same rule as SetLeftBorder: the whole side is replaced and its width is not clamped.
            Right = new BorderSide(width, stroke, color);
            return this;
        }

        public BorderBuilder SetRightWidth(XUnit width)
        {
            // Clamped like SetLeftWidth; stroke and colour are kept.
            Right = new BorderSide(Math.Min(width, MaxBorderWidth), Right.Stroke, Right.Color);
            return this;
        }

        public BorderBuilder SetRightStroke(Stroke stroke)
        {
            Right = new BorderSide(Right.LineWidth, stroke, Right.Color);
            return this;
        }

        public BorderBuilder SetRightColor(Color color)
        {
            Right = new BorderSide(Right.LineWidth, Right.Stroke, color);
            return this;
        }

        public BorderBuilder SetTopBorder(XUnit? width, Stroke? stroke, Color? color)
        {
            // Same rule as SetLeftBorder: the whole side is replaced and its width is not clamped.
            Top = new BorderSide(width, stroke, color);
            return this;
        }

        public BorderBuilder SetTopWidth(XUnit width)
        {
            // Clamped like SetLeftWidth; stroke and colour are kept.
            Top = new BorderSide(Math.Min(width, MaxBorderWidth), Top.Stroke, Top.Color);
            return this;
        }

        public BorderBuilder SetTopStroke(Stroke stroke)
        {
            Top = new BorderSide(Top.LineWidth, stroke, Top.Color);
            return this;
        }

        public BorderBuilder SetTopColor(Color color)
        {
            Top = new BorderSide(Top.LineWidth, Top.Stroke, color);
            return this;
        }

        public BorderBuilder SetBottomBorder(XUnit? width, Stroke? stroke, Color? color)
        {
            // Same rule as SetLeftBorder: the whole side is replaced and its width is not clamped.
            Bottom = new BorderSide(width, stroke, color);
            return this;
        }

        public BorderBuilder SetBottomWidth(XUnit width)
        {
            // Clamped like SetLeftWidth; stroke and colour are kept.
            Bottom = new BorderSide(Math.Min(width, MaxBorderWidth), Bottom.Stroke, Bottom.Color);
            return this;
        }

        public BorderBuilder SetBottomStroke(Stroke stroke)
        {
            Bottom = new BorderSide(Bottom.LineWidth, stroke, Bottom.Color);
            return this;
        }

        public BorderBuilder SetBottomColor(Color color)
        {
            Bottom = new BorderSide(Bottom.LineWidth, Bottom.Stroke, color);
            return this;
        }

        /// <summary>
        /// Sets top and bottom. Like SetHorizontalBorders, the width is not clamped to
        /// MaxBorderWidth.
        /// </summary>
        public BorderBuilder SetVerticalBorders(XUnit? width, Stroke? stroke, Color? color) => SetTopBorder(width, stroke, color).SetBottomBorder(width, stroke, color);

        /// <summary>
        /// Goes through SetTopWidth and SetBottomWidth, so 9 gives both sides 5.
        /// </summary>
        public BorderBuilder SetVerticalWidth(float width) => SetTopWidth(width).SetBottomWidth(width);

        /// <summary>
        /// Sets top and bottom only; left and right keep their strokes.
        /// </summary>
        public BorderBuilder SetVerticalStroke(Stroke stroke) => SetTopStroke(stroke).SetBottomStroke(stroke);

        /// <summary>
        /// Sets top and bottom only; left and right keep their colours.
        /// </summary>
        public BorderBuilder SetVerticalColor(Color value) => SetTopColor(value).SetBottomColor(value);
    }
}
