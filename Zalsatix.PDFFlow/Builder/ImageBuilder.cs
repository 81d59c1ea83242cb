using System;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Internal;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Builds a block image from a file or from bytes, with its size and scaling mode, in a
    /// section, repeating area, table cell or stack flow.
    /// </summary>
    public sealed class ImageBuilder
    {
        internal readonly ContentItemBuilder ContentItemBuilder = new ContentItemBuilder();

        private readonly ImageBaseBuilder _builder = new ImageBaseBuilder();

        private readonly SectionBuilder _sectionBuilder;
        private readonly RepeatingAreaBuilder _areaBuilder;
        private readonly TableCellBuilder _cellBuilder;

        /// <summary>
        /// The style applied to the image; null until one is applied or the image is built.
        /// </summary>
        public StyleBuilder Style { get; private set; }

        /// <summary>
        /// Margins start as NaN and the border sides without a width, so the style can fill every
        /// side the user leaves alone.
        /// </summary>
        private ImageBuilder(SectionBuilder sectionBuilder, RepeatingAreaBuilder areaBuilder, TableCellBuilder cellBuilder)
        {
            ContentItemBuilder.Margins = new Box(XUnit.Null);
            var side = new BorderSide(XUnit.Null, Stroke.None, Color.None);
            ContentItemBuilder.Border = new Border(side, side, side, side, true);
            _sectionBuilder = sectionBuilder;
            _areaBuilder = areaBuilder;
            _cellBuilder = cellBuilder;
        }

        /// <summary>
        /// Creates an image; given a section, the section keeps it among its items.
        /// </summary>
        public static ImageBuilder New(SectionBuilder sectionBuilder = null)
        {
            var builder = new ImageBuilder(sectionBuilder, null, null);
            sectionBuilder.AddItemToSection(builder);
            return builder;
        }

        internal static ImageBuilder FromArea(RepeatingAreaBuilder areaBuilder)
        {
            var builder = new ImageBuilder(null, areaBuilder, null);
            areaBuilder.AddItemToRepeatingArea(builder);
            return builder;
        }

        /// <summary>
        /// The image is not added to the cell here; the caller hands it to the cell.
        /// </summary>
        internal static ImageBuilder FromTable(TableCellBuilder cellBuilder) => new ImageBuilder(null, null, cellBuilder);

        public ImageBuilder SetFile(string filePath)
        {
            _builder.SetFile(filePath);
            return this;
        }

        public ImageBuilder SetData(byte[] data)
        {
            _builder.SetData(data);
            return this;
        }

        /// <summary>
        /// Sets width and height; an unset side is taken from the image's proportions. As for
        /// inline images, a size turns OriginalSize and Stretch into UserDefined.
        /// </summary>
        public ImageBuilder SetSize(XSize size)
        {
            _builder.SetWidth(size.Width.IsNull() ? float.NaN : (float)size.Width);
            _builder.SetHeight(size.Height.IsNull() ? float.NaN : (float)size.Height);
            if (_builder.Scale == ScalingMode.OriginalSize || _builder.Scale == ScalingMode.Stretch)
                _builder.SetScale(ScalingMode.UserDefined);
            return this;
        }

        public ImageBuilder SetScale(ScalingMode scale)
        {
            _builder.SetScale(scale);
            return this;
        }

        public ImageBuilder SetAlignment(HorizontalAlignment alignment)
        {
            ContentItemBuilder.SetAlignment(alignment);
            return this;
        }

        public ImageBuilder ApplyStyle(StyleBuilder style) => ApplyStyle(style, true);

        /// <summary>
        /// With validation the style must come before any margins, border or alignment are set.
        /// </summary>
        internal ImageBuilder ApplyStyle(StyleBuilder style, bool validation)
        {
            if (validation)
                Precondition.BePropertiesNotSetup(ContentItemBuilder);
            Style = style;
            return this;
        }

        internal HorizontalAlignment? GetHorizontalAlignment() => ContentItemBuilder.Alignment;

        /// <summary>
        /// Fills every value the user left unset from the style.
        /// </summary>
        private void ApplyStyle(NewStyle style)
        {
            Box m = ContentItemBuilder.Margins ?? Box.Null;
            ContentItemBuilder.Margins = new Box(
                m.Left.IsNull() ? style.MarginLeft : m.Left, m.Top.IsNull() ? style.MarginTop : m.Top,
                m.Right.IsNull() ? style.MarginRight : m.Right, m.Bottom.IsNull() ? style.MarginBottom : m.Bottom);
            if (!ContentItemBuilder.Paddings.HasValue)
                ContentItemBuilder.Paddings = new Box(style.PaddingLeft, style.PaddingTop, style.PaddingRight, style.PaddingBottom);
            Border b = ContentItemBuilder.Border.Value;
            ContentItemBuilder.Border = new Border(
                b.Left.Width.HasValue ? b.Left : style.BorderLeft, b.Top.Width.HasValue ? b.Top : style.BorderTop,
                b.Right.Width.HasValue ? b.Right : style.BorderRight, b.Bottom.Width.HasValue ? b.Bottom : style.BorderBottom,
                b.RepeatVerticalBordersOnSplit);
            ContentItemBuilder.Alignment = ContentItemBuilder.Alignment ?? style.HorizontalAlignment;
            ContentItemBuilder.PageBreak = ContentItemBuilder.PageBreak ?? style.PageBreak;
            ContentItemBuilder.KeepWithNext = ContentItemBuilder.KeepWithNext ?? style.KeepWithNext;
            ContentItemBuilder.BackgroundColor = ContentItemBuilder.BackgroundColor ?? style.BackColor;
        }

        /// <summary>
        /// The explicit style wins; otherwise the container's image style, else the default image
        /// style derived from the container's style.
        /// </summary>
        internal IContentItem Build()
        {
            if (Style == null)
            {
                object container = _sectionBuilder ?? (object)_areaBuilder ?? _cellBuilder;
                Style = BuilderUtils.GetStyleSet(container)?.ImageStyle
                    ?? StyleSheet.DefaultImageStyleBuilder(BuilderUtils.GetStyle(container));
            }
            ApplyStyle(Style.BuildForImage());

            var image = new Image(ContentItemBuilder.Margins.Value, ContentItemBuilder.Paddings.Value,
                ContentItemBuilder.Alignment.Value, ContentItemBuilder.PageBreak.Value, ContentItemBuilder.KeepWithNext.Value,
                ContentItemBuilder.Border.Value, ContentItemBuilder.BackgroundColor.Value,
                _builder.Width, _builder.Height, _builder.Scale, _builder.ImageFile, _builder.ImageContent);
            image.Validate(nameof(Build));
            return image;
        }
    }
}
