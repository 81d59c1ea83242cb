using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Formatting
{
    /// <summary>
    /// Accumulates paragraph formatting
    /// </summary>
    internal sealed class ParagraphFormatting
    {
        /// <summary>
        /// <see cref="ITextFormatted.FontName"/>
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontPath"/>
        /// </summary>
        public string FontPath { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontEncodingName"/>
        /// </summary>
        public string FontEncodingName { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontSize"/>
        /// </summary>
        public float? FontSize { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontItalic"/>
        /// </summary>
        public bool? FontItalic { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontOblique"/>
        /// </summary>
        public bool? FontOblique { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontBold"/>
        /// </summary>
        public bool? FontBold { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontColor"/>
        /// </summary>
        public Color? FontColor { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontUnderline"/>
        /// </summary>
        public Stroke? FontUnderline { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontUnderlineColor"/>
        /// </summary>
        public Color? FontUnderlineColor { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontStrikethrough"/>
        /// </summary>
        public Stroke? FontStrikethrough { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.FontStrikethroughColor"/>
        /// </summary>
        public Color? FontStrikethroughColor { get; set; }
        /// <summary>
        /// <see cref="ITextFormatted.Font"/>
        /// </summary>
        public FontBuilder Font
        {
            get
            {
                // Each read returns a new builder, and unset values reach it as their defaults.
                return FontBuilder.New()
                    .SetName(FontName)
                    .SetPath(FontPath)
                    .SetEncodingName(FontEncodingName)
                    .SetSize(FontSize ?? FontBuilder.New().Size)
                    .SetItalic(FontItalic.GetValueOrDefault())
                    .SetOblique(FontOblique.GetValueOrDefault())
                    .SetBold(FontBold.GetValueOrDefault())
                    .SetColor(FontColor.GetValueOrDefault())
                    .SetUnderline(FontUnderline.GetValueOrDefault(), FontUnderlineColor.GetValueOrDefault())
                    .SetStrikethrough(FontStrikethrough.GetValueOrDefault(), FontStrikethroughColor.GetValueOrDefault());
            }
        }
        /// <summary>
        /// Sets all font properties from the given font builder
        /// </summary>
        internal FontBuilder FontSetter
        {
            set
            {
                // Unlike FormattedTextElementFormatting, the colours are copied unchanged, so
                // Color.None is kept as an explicit value rather than turned into null.
                var font = value.Build();
                FontName = font.Name;
                FontPath = font.Path;
                FontEncodingName = font.EncodingName;
                // After this setter every font field is set, which overrides any value that would
                // otherwise have come from a style.
                FontSize = font.Size;
                FontItalic = font.Italic;
                FontOblique = font.Oblique;
                FontBold = font.Bold;
                FontColor = font.Color;
                FontUnderline = font.Underline;
                FontUnderlineColor = font.UnderlineColor;
                FontStrikethrough = font.Strikethrough;
                FontStrikethroughColor = font.StrikethroughColor;
            }
        }
        /// <summary>
        /// <see cref="IParagraph.LineSpacing"/>
        /// </summary>
        public float? LineSpacing { get; set; }
        /// <summary>
        /// <see cref="IParagraph.FirstLineIndent"/>
        /// </summary>
        public float? FirstLineIndent { get; set; }
        /// <summary>
        /// <see cref="IParagraph.WidowMinimum"/>
        /// </summary>
        public uint? WidowMinimum { get; set; } = 3;
        /// <summary>
        /// <see cref="IParagraph.OrphanMinimum"/>
        /// </summary>
        public uint? OrphanMinimum { get; set; } = 3;
        /// <summary>
        /// <see cref="IParagraph.JustifyAlignment"/>
        /// </summary>
        public bool? JustifyAlignment { get; set; }
        /// <summary>
        /// <see cref="IParagraph.KeepWithNext"/>
        /// </summary>
        public bool? KeepWithNext { get; set; }
        /// <summary>
        /// <see cref="IParagraph.PageBreak"/>
        /// </summary>
        public PageBreak? PageBreak { get; set; }
        /// <summary>
        /// <see cref="IParagraph.TextDirection"/>
        /// </summary>
        public TextDirection? TextDirection { get; set; }
        /// <summary>
        /// <see cref="IParagraph.ParagraphTextOverflowAction"/>
        /// </summary>
        public TextOverflowAction? ParagraphTextOverflowAction { get; set; }
        /// <summary>
        /// <see cref="IParagraph.IsOutlineElement"/>
        /// </summary>
        public bool? IsOutlineElement { get; set; }
        /// <summary>
        /// <see cref="IParagraph.OutlineLevel"/>
        /// </summary>
        public uint? OutlineLevel { get; set; }
        /// <summary>
        /// <see cref="IBackColored.BackColor"/>
        /// </summary>
        public Color? BackColor { get; set; }
        /// <summary>
        /// <see cref="IHorizontallyAligned.HorizontalAlignment"/>
        /// </summary>
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        /// <summary>
        /// <see cref="IMargined.Margins"/>
        /// </summary>
        public Box Margins
        {
            // A new Box on every read, made from the margin properties.
            get { return new Box(MarginLeft, MarginTop, MarginRight, MarginBottom); }
        }
        /// <summary>
        /// <see cref="IMargined.MarginLeft"/>
        /// </summary>
        public XUnit MarginLeft { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IMargined.MarginTop"/>
        /// </summary>
        public XUnit MarginTop { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IMargined.MarginRight"/>
        /// </summary>
        public XUnit MarginRight { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IMargined.MarginBottom"/>
        /// </summary>
        public XUnit MarginBottom { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IBordered.BorderLeft"/>
        /// </summary>
        public BorderSide BorderLeft { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// <see cref="IBordered.BorderTop"/>
        /// </summary>
        public BorderSide BorderTop { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// <see cref="IBordered.BorderRight"/>
        /// </summary>
        public BorderSide BorderRight { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// <see cref="IBordered.BorderBottom"/>
        /// </summary>
        public BorderSide BorderBottom { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// <see cref="IBordered.Border"/>
        /// </summary>
        public Border Border
        {
            // The Border is rebuilt from the four sides on every read; an unset side keeps a null
            // width, no stroke and no colour.
            get { return new Border(BorderLeft, BorderTop, BorderRight, BorderBottom, true); }
        }
        /// <summary>
        /// <see cref="IParagraph.ListType"/>
        /// </summary>
        public ListType? ListType { get; set; }
        /// <summary>
        /// <see cref="IParagraph.ListBullet"/>
        /// </summary>
        public ListBullet? ListBullet { get; set; }
        /// <summary>
        /// <see cref="IParagraph.ListNumeration"/>
        /// </summary>
        public NumerationStyle? ListNumeration { get; set; }
        /// <summary>
        /// <see cref="IParagraph.ListLevelLeftIndent"/>
        /// </summary>
        public float? ListLevelLeftIndent { get; set; }
        /// <summary>
        /// <see cref="IParagraph.ListLevel"/>
        /// </summary>
        public uint? ListLevel { get; set; }
        /// <summary>
        /// <see cref="IParagraph.ListHierarchicNumeration"/>
        /// </summary>
        public bool? ListHierarchicNumeration { get; set; }
        /// <summary>
        /// <see cref="IParagraph.List"/>
        /// </summary>
        public ListElement List
        {
            get
            {
                // ListType controls whether there is a list at all. Bullet, numeration, level or
                // indent set without a type give null, and the level, indent and hierarchic flag
                // fall back to 0 and false.
                if (ListType.HasValue)
                    return new ListElement(ListType, ListBullet, ListNumeration, ListLevel.GetValueOrDefault(), ListLevelLeftIndent.GetValueOrDefault(), ListHierarchicNumeration.GetValueOrDefault());
                return null;
            }
        }

        /// <summary>
        /// Returns true if there's any non-null value to apply.
        /// </summary>
        /// <returns></returns>
        public bool IsSetup()
        {
            // LineSpacing, TextDirection and the font fields are not checked, so a paragraph that
            // sets only those reports as not set up. WidowMinimum and OrphanMinimum are also left
            // out, because they start at 3 and would always count as set.
            return FirstLineIndent.HasValue ||
                JustifyAlignment.HasValue ||
                KeepWithNext.HasValue ||
                PageBreak.HasValue ||
                ParagraphTextOverflowAction.HasValue ||
                IsOutlineElement.HasValue ||
                OutlineLevel.HasValue ||
                BackColor.HasValue ||
                HorizontalAlignment.HasValue ||
                MarginLeft.HasValue() ||
                MarginTop.HasValue() ||
                MarginRight.HasValue() ||
                MarginBottom.HasValue() ||
                BorderLeft.Width.HasValue ||
                BorderTop.Width.HasValue ||
                BorderRight.Width.HasValue ||
                BorderBottom.Width.HasValue ||
                ListType.HasValue ||
                ListBullet.HasValue ||
                ListNumeration.HasValue ||
                ListLevel.HasValue ||
                ListLevelLeftIndent.HasValue ||
                ListHierarchicNumeration.HasValue;

        }
    }
}
