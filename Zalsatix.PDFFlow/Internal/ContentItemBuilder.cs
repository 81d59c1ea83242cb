/*
 * Collects content-item settings through chainable setters; each stores a value and returns the
 * same builder, and IsSetup reports afterwards whether anything was stored.
 * Precondition.BePropertiesNotSetup throws once IsSetup is true, so a style has to be applied
 * before these setters run. Whole-box setters replace a box, while single-side setters rebuild it
 * from the current one. Every border setter goes through SetBorder(Action), which edits the
 * current border.
 */
using System;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Internal
{
    /// <summary>
    /// Holds the content-item settings of a builder (margins, paddings, border, alignment, page
    /// break, keep-with-next, background) until the item is built. Null, NaN sides and
    /// border sides without a width mean "not set", so a style can still fill them.
    /// </summary>
    internal sealed class ContentItemBuilder : IBuilderSetter
    {
        /// <summary>
        /// Null means never set; a set Box may still have unset sides.
        /// </summary>
        public Box? Margins { get; set; }
        public Box? Paddings { get; set; }
        public Border? Border { get; set; }
        public HorizontalAlignment? Alignment { get; set; }
        public PageBreak? PageBreak { get; set; }
        public bool? KeepWithNext { get; set; }
        public Color? BackgroundColor { get; set; }

        /// <summary>
        /// True when any setting holds a value; the initial NaN sides and null-width border sides
        /// do not count.
        /// </summary>
        internal bool IsSetup()
        {
            // Any stored alignment, page break, keep-with-next or background counts, even false or
            // the enum's first member. Boxes and borders count only when one side has a value.
            return HasAnySide(Margins) || HasAnySide(Paddings) ||
                (Border.HasValue && (Border.Value.Left.HasValue() || Border.Value.Top.HasValue() ||
                                     Border.Value.Right.HasValue() || Border.Value.Bottom.HasValue())) ||
                Alignment.HasValue || PageBreak.HasValue || KeepWithNext.HasValue || BackgroundColor.HasValue;
        }

        private static bool HasAnySide(Box? box) =>
            box.HasValue && (box.Value.Left.HasValue() || box.Value.Top.HasValue() ||
                             box.Value.Right.HasValue() || box.Value.Bottom.HasValue());

        /// <summary>
        /// Replaces the whole margins box, so a SetMarginLeft(5) made earlier is lost.
        /// </summary>
        public IBuilderSetter SetMargins(float margins)
        {
            Margins = new Box(margins);
            return this;
        }

        /// <summary>
        /// The sides are taken in left, top, right, bottom order, the order used for every Box
        /// built here.
        /// </summary>
        public IBuilderSetter SetMargins(float left, float top, float right, float bottom)
        {
            Margins = new Box(left, top, right, bottom);
            return this;
        }

        // The single-side setters replace one side and keep the other three, unset or not.
        public IBuilderSetter SetMarginLeft(float value)
        {
            // Without margins, the other three sides come from Box.Null. SetMarginLeft(5) then
            // SetMarginTop(8) keeps the 5, since each call reads the box the previous one stored.
            Box m = Margins ?? Box.Null;
            Margins = new Box(value, m.Top, m.Right, m.Bottom);
            return this;
        }

        public IBuilderSetter SetMarginTop(float value)
        {
            Box m = Margins ?? Box.Null;
            Margins = new Box(m.Left, value, m.Right, m.Bottom);
            return this;
        }

        public IBuilderSetter SetMarginRight(float value)
        {
            Box m = Margins ?? Box.Null;
            Margins = new Box(m.Left, m.Top, value, m.Bottom);
            return this;
        }

        public IBuilderSetter SetMarginBottom(float value)
        {
            Box m = Margins ?? Box.Null;
            Margins = new Box(m.Left, m.Top, m.Right, value);
            return this;
        }

        /// <summary>
        /// Like SetMargins, this replaces all four paddings and drops single sides set before.
        /// </summary>
        public IBuilderSetter SetPaddings(float paddings)
        {
            Paddings = new Box(paddings);
            return this;
        }

        public IBuilderSetter SetPaddings(float left, float top, float right, float bottom)
        {
            Paddings = new Box(left, top, right, bottom);
            return this;
        }

        /// <summary>
        /// Same pattern as the margin sides: read the current box or Box.Null, swap one side, and
        /// store a new box.
        /// </summary>
        public IBuilderSetter SetPaddingLeft(float value)
        {
            Box p = Paddings ?? Box.Null;
            Paddings = new Box(value, p.Top, p.Right, p.Bottom);
            return this;
        }

        public IBuilderSetter SetPaddingTop(float value)
        {
            Box p = Paddings ?? Box.Null;
            Paddings = new Box(p.Left, value, p.Right, p.Bottom);
            return this;
        }

        public IBuilderSetter SetPaddingRight(float value)
        {
            Box p = Paddings ?? Box.Null;
            Paddings = new Box(p.Left, p.Top, value, p.Bottom);
            return this;
        }

        public IBuilderSetter SetPaddingBottom(float value)
        {
            Box p = Paddings ?? Box.Null;
            Paddings = new Box(p.Left, p.Top, p.Right, value);
            return this;
        }

        public IBuilderSetter SetAlignment(HorizontalAlignment alignment)
        {
            Alignment = alignment;
            return this;
        }

        public IBuilderSetter SetPageBreak(PageBreak pageBreak)
        {
            PageBreak = pageBreak;
            return this;
        }

        public IBuilderSetter SetKeepWithNext(bool togetherWithNext)
        {
            // False is stored too, so SetKeepWithNext(false) already makes IsSetup true.
            KeepWithNext = togetherWithNext;
            return this;
        }

        /// <summary>
        /// The border builder starts from the current border, so sides the callback leaves alone
        /// are kept.
        /// </summary>
        public IBuilderSetter SetBorder(Action<BorderBuilder> borderConfigure)
        {
            // Starting from the current border lets calls compose, so SetBorderColor then
            // SetBorderWidth keeps the color.
            BorderBuilder builder = Border.HasValue ? BorderBuilder.FromBorder(Border.Value) : BorderBuilder.New();
            // A null callback is skipped, but Border is still assigned the built value.
            borderConfigure?.Invoke(builder);
            Border = builder.Build();
            return this;
        }

        /// <summary>
        /// These overloads only pass a callback, so they edit the current border rather than
        /// replace it.
        /// </summary>
        public IBuilderSetter SetBorder(Stroke strokeStyle, Color color, float width) =>
            SetBorder(b => b.SetStroke(strokeStyle).SetColor(color).SetWidth(width));

        public IBuilderSetter SetBorder(Stroke strokeStyle, Color color) =>
            SetBorder(b => b.SetStroke(strokeStyle).SetColor(color));

        /// <summary>
        /// The single-stroke overload is SetBorderStroke under another name.
        /// </summary>
        public IBuilderSetter SetBorder(Stroke strokeStyle) => SetBorderStroke(strokeStyle);

        public IBuilderSetter SetBorderStroke(Stroke strokeStyle) => SetBorder(b => b.SetStroke(strokeStyle));

        public IBuilderSetter SetBorderColor(Color color) => SetBorder(b => b.SetColor(color));

        public IBuilderSetter SetBorderWidth(float width) => SetBorder(b => b.SetWidth(width));

        /// <summary>
        /// Stored as nullable, so any color value makes IsSetup true.
        /// </summary>
        public IBuilderSetter SetBackColor(Color color)
        {
            BackgroundColor = color;
            return this;
        }
    }
}
