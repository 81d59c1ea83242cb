using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Formatting
{
    /// <summary>
    /// Accumulates formatting for the formatted text element
    /// </summary>
    internal sealed class FormattedTextElementFormatting
    {
        /// <summary>
        /// See <see cref="ITextFormatted.FontName"/>
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontPath"/>
        /// </summary>
        public string FontPath { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontEncodingName"/>
        /// </summary>
        public string FontEncodingName { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontSize"/>
        /// </summary>
        public float? FontSize { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontItalic"/>
        /// </summary>
        public bool? FontItalic { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontOblique"/>
        /// </summary>
        public bool? FontOblique { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontBold"/>
        /// </summary>
        public bool? FontBold { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontColor"/>
        /// </summary>
        public Color? FontColor { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontUnderline"/>
        /// </summary>
        public Stroke? FontUnderline { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontUnderlineColor"/>
        /// </summary>
        public Color? FontUnderlineColor { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontStrikethrough"/>
        /// </summary>
        public Stroke? FontStrikethrough { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.FontStrikethroughColor"/>
        /// </summary>
        public Color? FontStrikethroughColor { get; set; }
        /// <summary>
        /// See <see cref="ITextFormatted.Font"/>
        /// </summary>
        public FontBuilder Font
        {
            // Every read builds a new FontBuilder, so changes made to the returned builder do not
            // flow back into this holder.
            get
            {
                // Unset values are passed as their defaults (a new builder's size, false, default Color
                // and Stroke), so the builder cannot tell "not set" from an explicit default.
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
            // The setter copies the built values field by field; the builder itself is not kept,
            // and later changes to it have no effect here.
            set
            {
                // Build is called once, and every field is taken from that single snapshot.
                var font = value.Build();
                FontName = font.Name;
                FontPath = font.Path;
                FontEncodingName = font.EncodingName;
                // After this assignment every font field has a value, so an inherited or style
                // value can no longer win over these fields.
                FontSize = font.Size;
                FontItalic = font.Italic;
                FontOblique = font.Oblique;
                FontBold = font.Bold;
                FontColor = font.Color;
                FontUnderline = font.Underline;
                // Color.None is stored as null, so "no underline colour" counts as unset rather
                // than as an explicit colour. ParagraphFormatting keeps Color.None as it is.
                FontUnderlineColor = font.UnderlineColor == Color.None ? (Color?)null : font.UnderlineColor;
                FontStrikethrough = font.Strikethrough;
                // Same rule as the underline colour: Color.None becomes null.
                FontStrikethroughColor = font.StrikethroughColor == Color.None ? (Color?)null : font.StrikethroughColor;
            }
        }

        /// <summary>
        /// See <see cref="ITextFormatted.TextOverflowAction"/>
        /// </summary>
        public TextOverflowAction? TextOverflowAction { get; set; }
        /// <summary>
        /// See <see cref="IBackColored.BackColor"/>
        /// </summary>
        public Color? BackColor { get; set; }
        /// <summary>
        /// See <see cref="IHorizontallyAligned.HorizontalAlignment"/>
        /// </summary>
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        /// <summary>
        /// See <see cref="IMargined.Margins"/>
        /// </summary>
        public Box Margins
        {
            // A new Box on every read; assigning to the returned box does not change the margin
            // properties.
            get { return new Box(MarginLeft, MarginTop, MarginRight, MarginBottom); }
        }
        /// <summary>
        /// See <see cref="IMargined.MarginLeft"/>
        /// </summary>
        public XUnit MarginLeft { get; set; } = XUnit.Null;
        /// <summary>
        /// See <see cref="IMargined.MarginTop"/>
        /// </summary>
        public XUnit MarginTop { get; set; } = XUnit.Null;
        /// <summary>
        /// See <see cref="IMargined.MarginRight"/>
        /// </summary>
        public XUnit MarginRight { get; set; } = XUnit.Null;
        /// <summary>
        /// See <see cref="IMargined.MarginBottom"/>
        /// </summary>
        public XUnit MarginBottom { get; set; } = XUnit.Null;
        /// <summary>
        /// See <see cref="IBordered.Border"/>
        /// </summary>
        public Border Border
        {
            // The Border is rebuilt on every read from the four sides. The sides default to a null
            // width with no stroke and no colour, so an unset side has no width.
            get { return new Border(BorderLeft, BorderTop, BorderRight, BorderBottom, true); }
        }
        /// <summary>
        /// See <see cref="IBordered.BorderLeft"/>
        /// </summary>
        public BorderSide BorderLeft { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// See <see cref="IBordered.BorderTop"/>
        /// </summary>
        public BorderSide BorderTop { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// See <see cref="IBordered.BorderRight"/>
        /// </summary>
        public BorderSide BorderRight { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
        /// <summary>
        /// See <see cref="IBordered.BorderBottom"/>
        /// </summary>
        public BorderSide BorderBottom { get; set; } = new BorderSide(XUnit.Null, Stroke.None, Color.None);
    }
}
