using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Internal;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;
using System;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// This class is used to create inline image element and add it content configurations.
    /// </summary>
    public sealed class InlineImageBuilder : IParagraphElementBuilder
    {
        /// <summary>
        /// While element will be builded used factory to apply initial styles
        /// new StyleApplierType.Default is used by default
        /// InlineImageElement StyleSheet.Default are inline images style provider
        /// </summary>
        internal StyleApplierType StyleApplierType => StyleApplierType.Default;

        internal readonly ContentItemBuilder ContentItemBuilder = new ContentItemBuilder();
        public StyleBuilder Style
        {
            get; private set;
        }

        private StyleFactory _styleFactory;

        private readonly ImageBaseBuilder _builder;

        private readonly ParagraphBuilder _paragraphBuilder;

        /// <summary>
        /// Image ration before scaling
        /// </summary>
        private float? _Ratio;

        /// <summary>
        /// Margins start as NaN on every side so ApplyStyle can tell unset sides from user values.
        /// The border starts as four zero-width, no-stroke, no-color sides.
        /// </summary>
        private InlineImageBuilder() : base()
        {
            ContentItemBuilder.Margins = new Box(XUnit.Null);

            BorderSide defBorderSide = new BorderSide(XUnit.Null, Stroke.None, Color.None);
            // Because these default sides have a width set, ApplyStyle treats them as already set
            // and does not replace them with the style's border.
            ContentItemBuilder.Border = new Border(defBorderSide, defBorderSide, defBorderSide, defBorderSide, true);
            // These stay null so the style, or the defaults in Build, can supply them.
            ContentItemBuilder.Alignment = null;
            ContentItemBuilder.PageBreak = null;
            ContentItemBuilder.KeepWithNext = null;
            ContentItemBuilder.BackgroundColor = null;
        }

        private InlineImageBuilder(ParagraphBuilder paragraphBuilder) : this()
        {
            _paragraphBuilder = paragraphBuilder;
            // The image registers with its parent paragraph at construction, so the paragraph can
            // build it later. A null paragraph leaves the image without a parent, and the To...
            // getters then throw.
            _paragraphBuilder?.AddNotBuiltItem(this);
            _builder = new ImageBaseBuilder();
        }

        private InlineImageBuilder(InlineImageElement image, ParagraphBuilder paragraphBuilder) : this()
        {
            _paragraphBuilder = paragraphBuilder;
            _paragraphBuilder?.AddNotBuiltItem(this);
            // This copies size, scale and source from an existing element, while margins, border
            // and the other content settings restart from the constructor defaults.
            _builder = new ImageBaseBuilder(image);
        }

        /// <summary>
        /// Create a new inline image element
        /// </summary>
        /// <param name="paragraphBuilder">Parent <see cref="ParagraphBuilder"/> element</param>
        /// <returns></returns>
        public static InlineImageBuilder New(ParagraphBuilder paragraphBuilder = null)
        {
            return new InlineImageBuilder(paragraphBuilder);
        }

        internal static InlineImageBuilder FromInlineImageElement(InlineImageElement image, ParagraphBuilder paragraphBuilder = null)
        {
            return new InlineImageBuilder(image, paragraphBuilder);
        }

        #region Getters

        /// <summary>
        /// Getter for section builder that contans with in the hierarchy of element above.
        ///
        /// Note: method returns SectionBuilder object (not creates). It creates by ParagraphBuilder and InlineImage object is the part of ParagraphBuilder
        /// in chain afterwards ElementBuilder->SectionBuilder->DocumentBuilder
        /// </summary>
        public SectionBuilder ToSection()
        {
            return ToParagraph().ToSection();
        }

        /// <summary>
        /// Get area builder that contans with in the hierarchy of element above.
        ///
        /// Note: method returns RepeatingAreaBuilder object (not creates). It creates by ParagraphBuilder and InlineImage object is the part of ParagraphBuilder
        /// in chain afterwards ElementBuilder->RepeatingAreaBuilder->DocumentBuilder[Headers\Footers\Backgrounds]
        /// </summary>
        public RepeatingAreaBuilder ToArea()
        {
            return ToParagraph().ToArea();
        }

        /// <summary>
        /// Get parent paragraph builder for current inline image
        /// </summary>
        public ParagraphBuilder ToParagraph()
        {
            // Every navigation getter goes through here, so all of them throw when there is no
            // parent paragraph.
            return _paragraphBuilder ?? throw new UnableToChangeFluentContextException("paragraph", "this inline image does not have a parent paragraph yet");
        }

        public DocumentBuilder ToDocument()
        {
            return ToParagraph().ToDocument();
        }

        /// <summary>
        /// Get cell builder that contans with in the hierarchy of element above.
        ///
        /// Note: method returns TableCellBuilder object (not creates). It creates by ParagraphBuilder and InlineImage object is the part of ParagraphBuilder
        /// in chain afterwards ElementBuilder->TableCellBuilder->TableRowBuilder->TableBuilder->SectionBuilder->DocumentBuilder
        /// </summary>
        public TableCellBuilder ToCell()
        {
            return ToParagraph().ToCell();
        }

        /// <summary>
        /// Get row builder that contans with in the hierarchy of element above.
        ///
        /// Note: method returns TableRowBuilder object (not creates). It creates by ParagraphBuilder and InlineImage object is the part of ParagraphBuilder
        /// in chain afterwards ElementBuilder->TableRowBuilder->TableBuilder->SectionBuilder->DocumentBuilder
        /// </summary>
        public TableRowBuilder ToRow()
        {
            return ToParagraph().ToRow();
        }

        /// <summary>
        /// Get table builder that contans with in the hierarchy of element above.
        ///
        /// Note: method returns TableBuilder object (not creates). It creates by ParagraphBuilder and InlineImage object is the part of ParagraphBuilder
        /// in chain afterwards ElementBuilder->TableBuilder->SectionBuilder->DocumentBuilder
        /// </summary>
        public TableBuilder ToTable()
        {
            return ToParagraph().ToTable();
        }

        #endregion Getters

        #region Behavior

        /// <summary>
        /// Override a style factory or a provider and use the styleBuilder to configure the given items.
        /// </summary>
        /// <param name="style">An instance of the style builder that defines the style.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder ApplyStyle(StyleBuilder style)
        {
            // The style can be replaced only while no content properties have been set on the
            // builder.
            Precondition.BePropertiesNotSetup(ContentItemBuilder);

            Style = style;
            return this;
        }

        /// <summary>
        /// Set the inline image's margins (distance around the paragraph).
        ///
        /// The method sets the paragraph's top, left, right and bottom margins to the same value as the parameter.
        ///
        /// The margins value should be not negative.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="margins">The value of all four margins.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetMargins(float margins)
        {
            // Only the single-value overloads check for negatives here; the per-side setters pass
            // values straight to ContentItemBuilder.
            Precondition.NotNegative(margins, $"{GetType().Name}.SetMargins(margins)");
            ContentItemBuilder.SetMargins(margins);
            return this;
        }

        /// <summary>
        /// Set the left margin.
        ///
        /// Note: For setting of left, top, rigth and bottom margins, use <see cref="SetMargins(float,float,float,float)"/>
        ///       method or call SetMarginX(...) method separately for each particular side.
        /// </summary>
        /// <param name="value">The metrics value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetMarginLeft(float value)
        {
            ContentItemBuilder.SetMarginLeft(value);
            return this;
        }

        /// <summary>
        /// Set the top margin.
        ///
        /// Note: For setting of left, top, rigth and bottom margins, use <see cref="SetMargins(float,float,float,float)"/>
        ///       method or call SetMarginX(...) method separately for each particular side.
        /// </summary>
        /// <param name="value">The metrics value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetMarginTop(float value)
        {
            ContentItemBuilder.SetMarginTop(value);
            return this;
        }

        /// <summary>
        /// Set the right margin.
        ///
        /// Note: For setting of left, top, rigth and bottom margins, use <see cref="SetMargins(float,float,float,float)"/>
        ///       method or call SetMarginX(...) method separately for each particular side.
        /// </summary>
        /// <param name="value">The metrics value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetMarginRight(float value)
        {
            ContentItemBuilder.SetMarginRight(value);
            return this;
        }

        /// <summary>
        /// Set the bottom margin.
        ///
        /// Note: For setting of left, top, rigth and bottom margins, use <see cref="SetMargins(float,float,float,float)"/>
        ///       method or call SetMarginX(...) method separately for each particular side.
        /// </summary>
        /// <param name="value">The metrics value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetMarginBottom(float value)
        {
            ContentItemBuilder.SetMarginBottom(value);
            return this;
        }

        /// <summary>
        /// Set the inline image's margins (distance around the paragraph).
        ///
        /// The margins value should be not negative.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="left">The left margin value.</param>
        /// <param name="top">The top margin value.</param>
        /// <param name="right">The right margin value.</param>
        /// <param name="bottom">The bottom margin value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetMargins(float left, float top, float right, float bottom)
        {
            ContentItemBuilder.SetMargins(left, top, right, bottom);
            return this;
        }

        /// <summary>
        /// Set the inline image's paddings (distance around the paragraph).
        ///
        /// The padding value should be not negative.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="left">The left padding value.</param>
        /// <param name="top">The top padding value.</param>
        /// <param name="right">The right padding value.</param>
        /// <param name="bottom">The bottom padding value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetPaddings(float left, float top, float right, float bottom)
        {
            ContentItemBuilder.SetPaddings(left, top, right, bottom);
            return this;
        }

        /// <summary>
        /// Set the inline image's paddings (distance around the paragraph).
        ///
        /// The method sets the inline image's top, left, right and bottom paddings to the same value as the parameter.
        ///
        /// The padding value should be not negative.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="value">The value of all four paddings.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetPaddings(float value)
        {
            Precondition.NotNegative(value, $"{GetType().Name}.SetPaddings(value)");
            ContentItemBuilder.SetPaddings(value);
            return this;
        }

        /// <summary>
        /// Set the inline image's left padding (distance around the paragraph).
        ///
        /// The padding value should be not negative.
        ///
        /// Note: For setting of left, top, rigth and bottom paddings, use <see cref="SetPaddings(float,float,float,float)"/>
        ///       method or call SetPaddingX(...) method separately for each particular side.
        ///
        /// </summary>
        /// <param name="value">The left padding value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetPaddingLeft(float value)
        {
            ContentItemBuilder.SetPaddingLeft(value);
            return this;
        }

        /// <summary>
        /// Set the inline image's top padding (distance around the paragraph).
        ///
        /// The padding value should be not negative.
        ///
        /// Note: For setting of left, top, rigth and bottom paddings, use <see cref="SetPaddings(float,float,float,float)"/>
        ///       method or call SetPaddingX(...) method separately for each particular side.
        ///
        /// </summary>
        /// <param name="value">The top padding value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetPaddingTop(float value)
        {
            ContentItemBuilder.SetPaddingTop(value);
            return this;
        }

        /// <summary>
        /// Set the inline image's right padding (distance around the paragraph).
        ///
        /// The padding value should be not negative.
        ///
        /// Note: For setting of left, top, rigth and bottom paddings, use <see cref="SetPaddings(float,float,float,float)"/>
        ///       method or call SetPaddingX(...) method separately for each particular side.
        ///
        /// </summary>
        /// <param name="value">The right padding value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetPaddingRight(float value)
        {
            ContentItemBuilder.SetPaddingRight(value);
            return this;
        }

        /// <summary>
        /// Set the inline image's bottom padding (distance around the paragraph).
        ///
        /// The padding value should be not negative.
        ///
        /// Note: For setting of left, top, rigth and bottom paddings, use <see cref="SetPaddings(float,float,float,float)"/>
        ///       method or call SetPaddingX(...) method separately for each particular side.
        ///
        /// </summary>
        /// <param name="value">The bottom padding value.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetPaddingBottom(float value)
        {
            ContentItemBuilder.SetPaddingBottom(value);
            return this;
        }

        /// <summary>
        /// Set the inline image's border style, color and width.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="borderConfigure">Action that allows configure the type of the border's stroke. If null, then the border is disabled.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorder(Action<BorderBuilder> borderConfigure)
        {
            ContentItemBuilder.SetBorder(borderConfigure);
            return this;
        }

        /// <summary>
        /// Set the inline image's border style, color and width.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="strokeStyle">The type of the border's stroke. If null, then the border is disabled.</param>
        /// <param name="color">The color of the border.</param>
        /// <param name="width">The width of the border.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorder(Stroke strokeStyle, Color color, float width)
        {
            ContentItemBuilder.SetBorder(strokeStyle, color, width);
            return this;
        }

        /// <summary>
        /// Set the inline image's border style and the color.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="strokeStyle">The type of the border's stroke. If null, then the border is disabled.</param>
        /// <param name="color">The color of the border.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorder(Stroke strokeStyle, Color color)
        {
            ContentItemBuilder.SetBorder(strokeStyle, color);
            return this;
        }

        /// <summary>
        /// Set the inline image's border style for all 4 sides to a given value and, optionally, the color.
        ///
        /// If border type if <see cref="Stroke.Null"/>, then the border disabled (i.e. have zero width, no stroke and null color).
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="strokeStyle">The type of the border's stroke. If null, then the border is disabled.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorder(Stroke strokeStyle = Stroke.Solid)
        {
            ContentItemBuilder.SetBorder(strokeStyle);
            return this;
        }

        /// <summary>
        /// Set the stroke style of the inline image's border.
        ///
        /// If the stroke type is <see cref="Stroke.None"/> or other, the border color will be black and width ~ 0.71mm
        /// If border type if <see cref="Stroke.Null"/>, then the border disabled (i.e. have zero width, no stroke and null color).
        /// </summary>
        /// <param name="strokeStyle">The type of the border's stroke.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorderStroke(Stroke strokeStyle)
        {
            ContentItemBuilder.SetBorderStroke(strokeStyle);
            return this;
        }

        /// <summary>
        /// Set the color of the paragraph's border.
        ///
        /// The method doesn't change anything if the style has already been applied.
        /// </summary>
        /// <param name="color">The color of the border.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorderColor(Color color)
        {
            ContentItemBuilder.SetBorderColor(color);
            return this;
        }

        /// <summary>
        /// Set the width of the inline image's border.
        ///
        /// The method doesn't change anything if the style has already been applied.
        ///
        /// Note: If the width is zero, the border is not visible (but takes some place anyway) but not disabled.
        /// </summary>
        /// <param name="width">The width of the border. If there is a stroke in the border, the width should be not zero.</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetBorderWidth(float width)
        {
            ContentItemBuilder.SetBorderWidth(width);
            return this;
        }

        internal InlineImageBuilder SetBackColor(Color color)
        {
            ContentItemBuilder.SetBackColor(color);
            return this;
        }

        /// <summary>
        /// The ratio is height divided by width, and it is checked only in Build.
        /// </summary>
        internal InlineImageBuilder SetRatio(float ratio)
        {
            _Ratio = ratio;
            return this;
        }

        /// <summary>
        /// Set component size
        /// </summary>
        /// <param name="width">Width of the component</param>
        /// <param name="height">Height of the component</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetSize(float width, float height)
        {
            _builder.SetWidth(width);
            _builder.SetHeight(height);

            // Giving an explicit size turns OriginalSize and Stretch into UserDefined, so the
            // given width and height are used. Other scaling modes are left unchanged.
            if (_builder.Scale == ScalingMode.OriginalSize || _builder.Scale == ScalingMode.Stretch)
            {
                _builder.SetScale(ScalingMode.UserDefined);
            }

            return this;
        }

        /// <summary>
        /// Set component size
        /// </summary>
        /// <param name="size">size of the component</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetSize(XSize size)
        {
            // A missing side in the XSize becomes NaN, which the width and height setters accept
            // as "not set".
            float width = size.Width.HasValue() ? size.Width.Value : float.NaN;
            float height = size.Height.HasValue() ? size.Height.Value : float.NaN;
            return SetSize(width, height);
        }

        /// <summary>
        /// Set component width
        /// </summary>
        /// <param name="width">Width of the component</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetWidth(float width)
        {
            _builder.SetWidth(width);
            return this;
        }

        /// <summary>
        /// Set component height
        /// </summary>
        /// <param name="height">Height of the component</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetHeight(float height)
        {
            _builder.SetHeight(height);
            return this;
        }

        /// <summary>
        /// Set image data
        /// </summary>
        /// <param name="data">Data of image</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetData(byte[] data)
        {
            _builder.SetData(data);
            return this;
        }

        /// <summary>
        /// Set image file
        /// </summary>
        /// <param name="filePath">Path of image file</param>
        /// <returns>The current builder.</returns>
        public InlineImageBuilder SetFile(string filePath)
        {
            _builder.SetFile(filePath);
            return this;
        }

        public InlineImageBuilder SetScale(ScalingMode scale)
        {
            _builder.SetScale(scale);
            return this;
        }

        /// <summary>
        /// Apply a new "old-type" style to the inline image element.
        ///
        /// Normally, applies the style to the newly created element automatically.
        /// It could be useful to call it manually if provided styles are used.
        /// One should be careful that at the moment of building the inline image increases the margins on
        /// paragraph background height and if it is not restored, the part of text out of the paragraph background.
        /// </summary>
        /// <param name="style">Style to apply</param>
        internal void ApplyStyle(NewStyle style)
        {
            // Margins are filled per side, only where a side is still null. The constructor sets
            // all four to NaN, so this branch normally runs and keeps any side the user set
            // explicitly.
            if (ContentItemBuilder.Margins.HasValue)
            {
                if (ContentItemBuilder.Margins.Value.Left.IsNull())
                {
                    SetMarginLeft(style.MarginLeft);
                }

                if (ContentItemBuilder.Margins.Value.Top.IsNull())
                {
                    SetMarginTop(style.MarginTop);
                }

                if (ContentItemBuilder.Margins.Value.Right.IsNull())
                {
                    SetMarginRight(style.MarginRight);
                }

                if (ContentItemBuilder.Margins.Value.Bottom.IsNull())
                {
                    SetMarginBottom(style.MarginBottom);
                }
            }
            else
            {
                SetMarginLeft(style.MarginLeft);
                SetMarginTop(style.MarginTop);
                SetMarginRight(style.MarginRight);
                SetMarginBottom(style.MarginBottom);
            }

            // Alignment, page break, keep-with-next and background are taken from the style only
            // when they are still null. The constructor nulls them for exactly this purpose.
            if (!ContentItemBuilder.Alignment.HasValue)
            {
                ContentItemBuilder.Alignment = style.HorizontalAlignment;
            }

            if (!ContentItemBuilder.PageBreak.HasValue)
            {
                ContentItemBuilder.PageBreak = style.PageBreak;
            }

            if (!ContentItemBuilder.KeepWithNext.HasValue)
            {
                ContentItemBuilder.KeepWithNext = style.KeepWithNext;
            }

            // SetBorder rebuilds the border through BorderBuilder. When a border already exists,
            // only the sides without a width are taken from the style. The style's border sides
            // must carry width, stroke and color, or .Value throws.
            SetBorder(border =>
            {
                // This reads the border as it was before this SetBorder call, so the sides the
                // user configured are kept.
                if (ContentItemBuilder.Border.HasValue)
                {
                    if (!ContentItemBuilder.Border.Value.Left.Width.HasValue)
                    {
                        border.SetLeftBorder(style.BorderLeft.LineWidth.Value, style.BorderLeft.Stroke.Value, style.BorderLeft.Color.Value);
                    }

                    if (!ContentItemBuilder.Border.Value.Top.Width.HasValue)
                    {
                        border.SetTopBorder(style.BorderTop.LineWidth.Value, style.BorderTop.Stroke.Value, style.BorderTop.Color.Value);
                    }

                    if (!ContentItemBuilder.Border.Value.Right.Width.HasValue)
                    {
                        border.SetRightBorder(style.BorderRight.LineWidth.Value, style.BorderRight.Stroke.Value, style.BorderRight.Color.Value);
                    }

                    if (!ContentItemBuilder.Border.Value.Bottom.Width.HasValue)
                    {
                        border.SetBottomBorder(style.BorderBottom.LineWidth.Value, style.BorderBottom.Stroke.Value, style.BorderBottom.Color.Value);
                    }
                }
                else
                {
                    border.SetLeftBorder(style.BorderLeft.LineWidth.Value, style.BorderLeft.Stroke.Value, style.BorderLeft.Color.Value);
                    border.SetTopBorder(style.BorderTop.LineWidth.Value, style.BorderTop.Stroke.Value, style.BorderTop.Color.Value);
                    border.SetRightBorder(style.BorderRight.LineWidth.Value, style.BorderRight.Stroke.Value, style.BorderRight.Color.Value);
                    border.SetBottomBorder(style.BorderBottom.LineWidth.Value, style.BorderBottom.Stroke.Value, style.BorderBottom.Color.Value);
                }
            });

            if (!ContentItemBuilder.BackgroundColor.HasValue)
            {
                ContentItemBuilder.BackgroundColor = style.BackColor;
            }
        }
        #endregion Behavior

        #region Build

        internal IContentItem Build()
        {
            // An explicit style from ApplyStyle(StyleBuilder) wins. Otherwise the paragraph's
            // style set supplies the inline image style, and failing that the default image style
            // is built. When a parent paragraph exists, that default derives from the paragraph's
            // style, with all four margins set to Inherit.Default.
            if (Style == null)
            {
                StyleBuilder sb = _paragraphBuilder?.GetStyleSet()?.InlineImageStyle;
                if (sb == null)
                {
                    sb = _paragraphBuilder == null ? UserUtils.StyleSheet.DefaultImageStyleBuilder(null) : UserUtils.StyleSheet.DefaultImageStyleBuilder(_paragraphBuilder.StyleBuilder).SetMarginLeft(Inherit.Default).SetMarginTop(Inherit.Default).SetMarginRight(Inherit.Default).SetMarginBottom(Inherit.Default);
                }
                Style = sb;
            }

            // With a parent paragraph that has a style factory, the factory applies the style. In
            // every other case the style is built and applied directly, which only fills values
            // that are still unset.
            if (_paragraphBuilder != null)
            {
                _styleFactory = _paragraphBuilder.GetStyleFactory();

                if (_styleFactory != null)
                {
                    _styleFactory.ApplyStyle(Style, this);
                }
                else
                {
                    ApplyStyle(Style.Build());
                }
            }
            else
            {
                ApplyStyle(Style.Build());
            }

            // If margins are still unset after the style was applied, the default image style's
            // margins are used. The border widths below are then added to them.
            Box margins = ContentItemBuilder.Margins?? UserUtils.StyleSheet.DefaultImageStyleBuilder(null).GetMargins().Value;

            if (ContentItemBuilder.Border.HasValue)
            {
                // Each side's margin grows by the width of a visible border on that side, so the
                // border is drawn inside the space the margin reserves. For example, a left margin
                // of 4 with a 1.5 wide solid black left border becomes 5.5. Borders with no
                // stroke, no color or zero width add nothing.
                margins = new Box(margins.Left + GetVisibleBorderWidth(ContentItemBuilder.Border.Value.Left), margins.Top + GetVisibleBorderWidth(ContentItemBuilder.Border.Value.Top), margins.Right + GetVisibleBorderWidth(ContentItemBuilder.Border.Value.Right), margins.Bottom + GetVisibleBorderWidth(ContentItemBuilder.Border.Value.Bottom));
            }

            // The ratio check runs only when a ratio was given through SetRatio and both sides are
            // set and positive; NaN width or height fails the "> 0" test, so an unset side skips
            // the check entirely.
            if (_Ratio.HasValue && _builder.Width > 0 && _builder.Height > 0)
            {
                // Ratio is height over width, with a tolerance of 0.01. For example, with a ratio
                // of 0.75, a 200 by 150 image passes (150 / 200 = 0.75), while 200 by 160 gives
                // 0.8 and throws.
                if (Math.Abs(_builder.Height / _builder.Width - _Ratio.Value) > 0.01f)
                    throw new ArgumentException("Width and height of image does not correspond it's aspect ratio.");
            }

            Box paddings = ContentItemBuilder.Paddings ?? UserUtils.StyleSheet.DefaultImageStyleBuilder(null).GetPaddings().Value;
            // Alignment has no fallback here; it relies on ApplyStyle having filled it from the
            // style. A style factory that leaves it null makes .Value throw.
            HorizontalAlignment align = ContentItemBuilder.Alignment.Value;
            // Page break, keep-with-next, border and background fall back to the default style
            // when neither the user nor the style set them.
            PageBreak breakPage = ContentItemBuilder.PageBreak ?? UserUtils.StyleSheet.DefaultStyle().PageBreak;
            bool keepWithNext = ContentItemBuilder.KeepWithNext ?? UserUtils.StyleSheet.DefaultStyle().KeepWithNext;
            Border border = ContentItemBuilder.Border ?? UserUtils.StyleSheet.DefaultStyleBuilder().GetBorder();
            Color backColor = ContentItemBuilder.BackgroundColor ?? UserUtils.StyleSheet.DefaultStyle().BackColor;

            InlineImageElement inlineImage = new InlineImageElement(margins, paddings, align, breakPage, keepWithNext, border, backColor, _builder.Width, _builder.Height, _builder.Scale, _builder.ImageFile, _builder.ImageContent);
            // Validation runs on the finished element, so errors from the combined values surface
            // at build time rather than in the setters.
            inlineImage.Validate(nameof(Build));
            return inlineImage;
        }

        private static XUnit GetVisibleBorderWidth(BorderSide side)
        {
            // A side counts as visible only when its stroke and color are both set and not None,
            // and its width is not zero. Otherwise it contributes no extra margin, even if a width
            // is set.
            if (side.Stroke.HasValue && side.Stroke != Stroke.None && side.Color.HasValue && side.Color != Color.None && side.Width != XUnit.Zero)
            {
                return side.Width.Value;
            }

            return XUnit.Zero;
        }

        #endregion Build
    }

    /// <summary>
    /// This builder holds only size, scale and the image source, either a file or raw bytes.
    /// Margins, border and the other content settings live in ContentItemBuilder.
    /// </summary>
    internal class ImageBaseBuilder
    {
        public float Width
        {
            get; set;
        }

        public float Height
        {
            get; set;
        }

        public Models.Content.ImageFile ImageFile
        {
            get; set;
        }

        public Models.Content.ImageContent ImageContent
        {
            get; set;
        }

        public ScalingMode Scale
        {
            get; set;
        } = ScalingMode.None;

        /// <summary>
        /// This copies every image field, including scale, so the scaling mode of the source is
        /// kept.
        /// </summary>
        public ImageBaseBuilder(Image image)
        {
            Width = image.Width;
            Height = image.Height;
            Scale = image.Scale;
            ImageFile = image.ImageFile;
            ImageContent = image.ImageContent;
        }

        public ImageBaseBuilder(InlineImageElement image)
        {
            Width = image.Width;
            Height = image.Height;
            Scale = image.Scale;
            ImageFile = image.ImageFile;
            ImageContent = image.ImageContent;
        }

        /// <summary>
        /// NaN marks width and height as unset. Scale starts as None.
        /// </summary>
        public ImageBaseBuilder()
        {
            Width = float.NaN;
            Height = float.NaN;
        }

        public void SetWidth(float width)
        {
            // NaN is allowed and means unset. Any other value must be positive, so zero or a
            // negative value fails the precondition.
            if (!float.IsNaN(width))
                Precondition.BePositive(width, $"{nameof(Image)}.{nameof(Width)}");
            Width = width;
        }

        public void SetHeight(float height)
        {
            if (!float.IsNaN(height))
                Precondition.BePositive(height, $"{nameof(Image)}.{nameof(Height)}");
            Height = height;
        }

        public void SetData(byte[] data)
        {
            // An empty array fails the precondition. A null array throws on the Length access.
            Precondition.BePositive(data.Length);
            // The array is stored as given, so later changes to it by the caller reach the image.
            ImageContent = new Models.Content.ImageContent
            {
                Binary = data
            };
        }

        public void SetFile(string filePath)
        {
            // Only the path is stored here; whether the file exists is not checked by this
            // builder.
            ImageFile = new Models.Content.ImageFile(filePath);
        }

        public void SetScale(ScalingMode scale)
        {
            // No size adjustment happens here, so calling SetScale after SetSize can undo the
            // switch SetSize made to UserDefined.
            Scale = scale;
        }
    }
}
