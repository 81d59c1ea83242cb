using System;
using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Represents a Zalsatix.PDFFlow paragraph builder: text runs, fields, URLs, inline images
    /// and tab stops, with the paragraph's style.
    /// </summary>
    public sealed class ParagraphBuilder : IFont
    {
        /// <summary>
        /// Values set on the paragraph itself; the style fills the rest when it is built.
        /// </summary>
        private readonly ParagraphFormatting _formatting = new ParagraphFormatting();

        private readonly ParagraphStyleSet _styleSet = new ParagraphStyleSet();

        private readonly SectionBuilder _sectionBuilder;
        private readonly RepeatingAreaBuilder _areaBuilder;
        private readonly TableCellBuilder _cellBuilder;

        /// <summary>
        /// The section, area or cell holding the paragraph; null for a paragraph standing alone.
        /// </summary>
        private object Container => (object)_sectionBuilder ?? (object)_areaBuilder ?? _cellBuilder;

        /// <summary>
        /// The element builders in the order they were added.
        /// </summary>
        internal List<IParagraphElementBuilder> Content { get; } = new List<IParagraphElementBuilder>();

        internal IList<Tabulation> Tabs { get; } = new List<Tabulation>();

        /// <summary>
        /// The paragraph's own style; null until one is applied.
        /// </summary>
        internal StyleBuilder StyleBuilder { get; private set; }

        /// <summary>
        /// True when the style was not applied by the user but given by the table cell holding
        /// the paragraph, so a later cell build may re-link it.
        /// </summary>
        internal bool IsAutomaticallyInitializedStyle { get; private set; }

        private ParagraphBuilder(SectionBuilder sectionBuilder, RepeatingAreaBuilder areaBuilder, TableCellBuilder cellBuilder)
        {
            _sectionBuilder = sectionBuilder;
            _areaBuilder = areaBuilder;
            _cellBuilder = cellBuilder;
        }

        /// <summary>
        /// Creates a paragraph in the section; the section keeps it among its items.
        /// </summary>
        internal static ParagraphBuilder New(SectionBuilder sectionBuilder)
        {
            var builder = new ParagraphBuilder(sectionBuilder, null, null);
            sectionBuilder.AddItemToSection(builder);
            return builder;
        }

        /// <summary>
        /// Creates a paragraph in the repeating area; the area keeps it among its items.
        /// </summary>
        internal static ParagraphBuilder FromArea(RepeatingAreaBuilder areaBuilder)
        {
            var builder = new ParagraphBuilder(null, areaBuilder, null);
            areaBuilder.AddItemToRepeatingArea(builder);
            return builder;
        }

        /// <summary>
        /// Creates a paragraph for the cell; the caller hands it to the cell.
        /// </summary>
        internal static ParagraphBuilder FromCell(TableCellBuilder cellBuilder) => new ParagraphBuilder(null, null, cellBuilder);

        /// <summary>
        /// A builder holding the values and elements of a built paragraph, belonging to nothing.
        /// </summary>
        internal static ParagraphBuilder FromParagraph(Paragraph paragraph)
        {
            var builder = new ParagraphBuilder(null, null, null);
            ParagraphFormatting f = builder._formatting;
            f.FontSetter = paragraph.Font;
            f.MarginLeft = paragraph.Margins.Left;
            f.MarginTop = paragraph.Margins.Top;
            f.MarginRight = paragraph.Margins.Right;
            f.MarginBottom = paragraph.Margins.Bottom;
            f.BorderLeft = paragraph.Border.Left;
            f.BorderTop = paragraph.Border.Top;
            f.BorderRight = paragraph.Border.Right;
            f.BorderBottom = paragraph.Border.Bottom;
            f.BackColor = paragraph.BackgroundColor;
            f.HorizontalAlignment = paragraph.HorizontalAlignment;
            f.PageBreak = paragraph.PageBreak;
            f.KeepWithNext = paragraph.KeepWithNext;
            f.FirstLineIndent = paragraph.FirstLineIndent;
            f.LineSpacing = paragraph.LineSpacing;
            f.JustifyAlignment = paragraph.JustifyAlignment;
            f.ParagraphTextOverflowAction = paragraph.TextOverflowAction;
            f.IsOutlineElement = paragraph.IsOutline;
            f.OutlineLevel = paragraph.OutlineLevel;
            if (paragraph.List != null)
            {
                f.ListType = paragraph.List.ListType;
                f.ListBullet = paragraph.List.Bullet;
                f.ListNumeration = paragraph.List.NumerationStyle;
                f.ListLevel = paragraph.List.Level;
                f.ListLevelLeftIndent = paragraph.List.LevelLeftIndent;
                f.ListHierarchicNumeration = paragraph.List.HierarchicNumeration;
            }

            foreach (ParagraphElement element in paragraph.Content)
            {
                switch (element)
                {
                    case FormattedTextElement text:
                        builder.AddContent(FormattedTextElementBuilder.FromElement(text));
                        break;
                    case InlineImageElement image:
                        // The image builder adds itself to the paragraph.
                        InlineImageBuilder.FromInlineImageElement(image, builder);
                        break;
                    case OutlineElement outline:
                        builder.AddContent(OutlineElementBuilder.FromElement(outline));
                        break;
                    default:
                        builder.AddContent(TabSymbolElementBuilder.New());
                        break;
                }
            }

            foreach (Tabulation tab in paragraph.Tabs)
                builder.Tabs.Add(new Tabulation { Position = tab.Position, Type = tab.Type, Leading = tab.Leading });
            return builder;
        }

        #region Content

        /// <summary>
        /// Adds the element at the end. A text element gets this paragraph as its parent, so it
        /// takes its style from the paragraph.
        /// </summary>
        internal ParagraphBuilder AddContent(IParagraphElementBuilder element)
        {
            if (element is FormattedTextElementBuilder text)
                text.SetParent(this);
            Content.Add(element);
            return this;
        }

        /// <summary>
        /// Called by an inline image builder made for this paragraph.
        /// </summary>
        internal void AddNotBuiltItem(InlineImageBuilder image)
        {
            Content.Add(image);
        }

        /// <summary>
        /// Adds a text run; the element can be configured through the callback.
        /// </summary>
        public ParagraphBuilder AddTextToParagraph(string text, Action<FormattedTextElementBuilder> elementConfig = null,
            bool addTabulationSymbol = false, bool ignoreNewLineSymbol = false) =>
            ParagraphExtensions.AddTextToParagraph(this, text, elementConfig, addTabulationSymbol, ignoreNewLineSymbol);

        /// <summary>
        /// Default tab stops are half an inch (36 points) apart.
        /// </summary>
        private const float DefaultTabulationStep = 36f;

        /// <summary>
        /// Adds a left tab stop at the next default position: 36 points after the last stop, or
        /// at 36 points when the paragraph has none.
        /// </summary>
        public ParagraphBuilder AddTabulation()
        {
            float last = Tabs.Count == 0 ? 0f : Tabs.Max(tab => (float)tab.Position);
            return this.AddTabulation(last + DefaultTabulationStep);
        }

        #endregion Content

        #region Style

        /// <summary>
        /// Applies the style to the paragraph. Values set on the paragraph or its elements still
        /// win over it.
        /// </summary>
        public ParagraphBuilder ApplyStyle(StyleBuilder style)
        {
            StyleBuilder = style;
            IsAutomaticallyInitializedStyle = false;
            return this;
        }

        /// <summary>
        /// Sets the style of the URLs in this paragraph.
        /// </summary>
        public ParagraphBuilder SetUrlStyle(StyleBuilder style)
        {
            _styleSet.UrlStyle = style;
            return this;
        }

        /// <summary>
        /// Sets the paragraph font; it wins over the font of the style.
        /// </summary>
        public ParagraphBuilder SetFont(FontBuilder font)
        {
            _formatting.FontSetter = font;
            return this;
        }

        /// <summary>
        /// The font set on the paragraph itself; it has no name until SetFont is called.
        /// </summary>
        FontBuilder IFont.Font => _formatting.Font;

        /// <summary>
        /// Marks the paragraph as an outline entry: it becomes a bookmark of the PDF at the given
        /// nesting level (0 is the top level).
        /// </summary>
        public ParagraphBuilder SetOutline(uint level = 0)
        {
            _formatting.IsOutlineElement = true;
            _formatting.OutlineLevel = level;
            return this;
        }

        /// <summary>
        /// The style a table cell gives a paragraph that has none of its own.
        /// </summary>
        internal void ApplyStyleFromTableCellBuild(StyleBuilder style)
        {
            StyleBuilder = style;
            IsAutomaticallyInitializedStyle = true;
        }

        /// <summary>
        /// The effective paragraph style: its own, else the container's paragraph style, else the
        /// container's style, else the document default.
        /// </summary>
        internal StyleBuilder GetStyle() => StyleBuilder ?? GetContainerStyle();

        private StyleBuilder GetContainerStyle() =>
            BuilderUtils.GetStyleSet(Container)?.ParagraphStyle
            ?? BuilderUtils.GetStyle(Container)
            ?? StyleSheet.DefaultStyleBuilder();

        /// <summary>
        /// The styles of the elements in this paragraph.
        /// </summary>
        internal ParagraphStyleSet GetStyleSet() => _styleSet;

        internal StyleFactory GetStyleFactory()
        {
            switch (Container)
            {
                case SectionBuilder section:
                    return section.GetStyleFactory();
                case RepeatingAreaBuilder area:
                    return area.GetStyleFactory();
                case TableCellBuilder cell:
                    return cell.GetStyleFactory();
                default:
                    return null;
            }
        }

        #endregion Style

        #region Navigation

        public SectionBuilder ToSection() =>
            _sectionBuilder ?? _cellBuilder?.ToSection()
            ?? throw new UnableToChangeFluentContextException("section", "this paragraph was not added to a section");

        public RepeatingAreaBuilder ToArea() =>
            _areaBuilder ?? _cellBuilder?.ToArea()
            ?? throw new UnableToChangeFluentContextException("area", "this paragraph was not added to a repeating area");

        public DocumentBuilder ToDocument() =>
            _sectionBuilder?.ToDocument() ?? _areaBuilder?.ToDocument() ?? _cellBuilder?.ToDocument()
            ?? throw new UnableToChangeFluentContextException("document", "this paragraph was not added to a document");

        public TableCellBuilder ToCell() =>
            _cellBuilder ?? throw new UnableToChangeFluentContextException("cell", "this paragraph was not added to a table cell");

        public TableRowBuilder ToRow() => ToCell().ToRow();

        public TableBuilder ToTable() => ToCell().ToTable();

        #endregion Navigation

        /// <summary>
        /// Builds the elements and merges the paragraph values with the style. Without a style of
        /// its own the paragraph derives one from its container's, so that builder is not changed.
        /// </summary>
        internal IContentItem Build()
        {
            StyleBuilder style = StyleBuilder ?? StyleBuilder.New(GetContainerStyle());
            ParagraphFormatting formatting = StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues(
                style.BuildForParagraph(), _formatting);
            // The resolved style carries no list level, so it is read from the style chain.
            formatting.ListLevel = formatting.ListLevel ?? style.GetListLevel();
            // A paragraph given a list level but no list type is an item of its container's
            // list: the list style of the area or document says how the list is marked.
            StyleBuilder listStyle = BuilderUtils.GetStyleSet(Container)?.MultiLevelListStyle;
            if (formatting.ListType == null && formatting.ListLevel.HasValue && listStyle != null)
            {
                NewStyle list = listStyle.BuildForParagraph();
                formatting.ListType = list.ListType;
                formatting.ListBullet = list.ListBullet;
                formatting.ListNumeration = list.ListNumeration;
                formatting.ListLevelLeftIndent = list.ListLevelLeftIndent;
                formatting.ListHierarchicNumeration = list.ListHierarchicNumeration;
            }
            // The paragraph's own font reaches its text elements that have no font of their own.
            if (((IFont)this).Font.HasValue())
                foreach (FormattedTextElementBuilder text in Content.OfType<FormattedTextElementBuilder>())
                    text.ApplyParagraphFont(this);
            List<ParagraphElement> elements = Content.Select(element => BuilderUtils.Build<ParagraphElement>(element)).ToList();
            var paragraph = new Paragraph(formatting, elements, Tabs.ToList());
            paragraph.Validate(nameof(Build));
            return paragraph;
        }
    }
}
