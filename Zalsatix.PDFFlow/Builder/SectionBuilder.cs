using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Document;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Represents a Zalsatix.PDFFlow section builder: the page setup of a run of pages, its
    /// headers and footers, and the items that flow over those pages.
    /// </summary>
    public sealed class SectionBuilder
    {
        /// <summary>
        /// Set by the document builder that owns the section.
        /// </summary>
        internal DocumentBuilder DocumentBuilder { get; set; }

        internal StyleFactory _styleFactory;

        /// <summary>
        /// The page definition; width and height follow the paper size and orientation.
        /// </summary>
        internal Page Page { get; } = new Page
        {
            Size = PaperSize.Letter,
            Orientation = PageOrientation.Portrait,
            Margins = new Box(20f),
            NumerationStyle = NumerationStyle.Arabic,
            PageNumberStart = 1
        };

        internal StyleBuilder Style { get; private set; }

        internal StyleSet StyleSet { get; } = new StyleSet();

        /// <summary>
        /// Holds item builders of any kind; each is turned into an IContentItem only in Build.
        /// </summary>
        internal ICollection<object> Items { get; } = new List<object>();

        /// <summary>
        /// Headers and footers with their heights in points, in the order they were added.
        /// </summary>
        private readonly List<KeyValuePair<RepeatingAreaBuilder, float>> _areas = new List<KeyValuePair<RepeatingAreaBuilder, float>>();

        /// <summary>
        /// Areas placed by their own coordinates; they lie over the pages and take no room from
        /// the flow.
        /// </summary>
        private readonly List<RepeatingAreaBuilder> _fixedAreas = new List<RepeatingAreaBuilder>();

        internal void AddFixedArea(RepeatingAreaBuilder area) => _fixedAreas.Add(area);

        private SectionBuilder()
        {
            UpdatePageSize();
        }

        /// <summary>
        /// Creates a section of the document. The section registers itself as the document's
        /// pending section, which builds the section registered before it.
        /// </summary>
        internal static SectionBuilder New(DocumentBuilder documentBuilder)
        {
            var sectionBuilder = new SectionBuilder
            {
                DocumentBuilder = documentBuilder,
                _styleFactory = documentBuilder?.GetStyleFactory()
            };
            documentBuilder?.SetNotBuiltSection(sectionBuilder);
            return sectionBuilder;
        }

        /// <summary>
        /// Returns to the <see cref="DocumentBuilder"/>
        /// </summary>
        public DocumentBuilder ToDocument()
        {
            if (DocumentBuilder == null)
                throw new UnableToChangeFluentContextException("document", "this section was not added to a document");
            return DocumentBuilder;
        }

        /// <summary>
        /// Applies <see cref="StyleBuilder"/> to the section; its items inherit it.
        /// </summary>
        public SectionBuilder ApplyStyle(StyleBuilder style)
        {
            Style = style;
            return this;
        }

        /// <summary>
        /// Sets the page margins (points or percent of the page width/height).
        /// </summary>
        public SectionBuilder SetMargins(Box margins)
        {
            Page.Margins = margins;
            return this;
        }

        /// <summary>
        /// Sets the paper size of the section's pages.
        /// </summary>
        public SectionBuilder SetSize(PaperSize size)
        {
            Page.Size = size;
            UpdatePageSize();
            return this;
        }

        /// <summary>
        /// Sets the orientation of the section's pages.
        /// </summary>
        public SectionBuilder SetOrientation(PageOrientation orientation)
        {
            Page.Orientation = orientation;
            UpdatePageSize();
            return this;
        }

        /// <summary>
        /// Sets the style of the page numbers: Arabic, LowerRoman or UpperRoman.
        /// </summary>
        public SectionBuilder SetNumerationStyle(NumerationStyle numerationStyle)
        {
            Page.NumerationStyle = numerationStyle;
            return this;
        }

        /// <summary>
        /// Sets the number the first page of the section shows.
        /// </summary>
        public SectionBuilder SetStartPageNumber(uint pageNumber)
        {
            Page.PageNumberStart = pageNumber;
            return this;
        }

        /// <summary>
        /// Adds a header of the given height in points, shown on odd and even pages.
        /// </summary>
        public RepeatingAreaBuilder AddHeaderToBothPages(float height) => AddArea(RepeatingAreaType.Header, height);

        /// <summary>
        /// Adds a footer of the given height in points, shown on odd and even pages.
        /// </summary>
        public RepeatingAreaBuilder AddFooterToBothPages(float height) => AddArea(RepeatingAreaType.Footer, height);

        private RepeatingAreaBuilder AddArea(RepeatingAreaType areaType, float height)
        {
            if (!(height > 0f))
                throw new InvalidSizeException(nameof(height), "The height of a header or footer must be greater than 0.");
            var area = RepeatingAreaBuilder.New(true, areaType, this);
            _areas.Add(new KeyValuePair<RepeatingAreaBuilder, float>(area, height));
            return area;
        }

        internal StyleBuilder GetStyle() => Style ?? DocumentBuilder?.Style ?? StyleSheet.DefaultStyleBuilder();

        internal StyleSet GetStyleSet() => StyleSet.MergeStyleSet(StyleSet, DocumentBuilder?.StyleSet);

        internal StyleFactory GetStyleFactory() => _styleFactory ?? DocumentBuilder?.GetStyleFactory();

        private void UpdatePageSize()
        {
            XSize size = PredefinedSizeBuilder.ToSize(Page.Size);
            float width = size.Width, height = size.Height;
            // Landscape puts the long side across, portrait puts it down.
            if ((Page.Orientation == PageOrientation.Landscape) != (width > height))
            {
                float swap = width;
                width = height;
                height = swap;
            }
            Page.Width = width;
            Page.Height = height;
        }

        /// <summary>
        /// Builds the section's items and areas and hands the section to the document. Headers sit
        /// at the top margin and footers at the bottom margin, as wide as the space between the
        /// side margins; the flow area is what remains between them.
        /// </summary>
        internal void Build()
        {
            float left = Page.Width.TryConvertFromPercent(Page.Margins.Left);
            float right = Page.Width.TryConvertFromPercent(Page.Margins.Right);
            float top = Page.Height.TryConvertFromPercent(Page.Margins.Top);
            float bottom = Page.Height.TryConvertFromPercent(Page.Margins.Bottom);
            float width = Page.Width - left - right;

            float headerHeight = 0f, footerHeight = 0f;
            var areas = new List<RepeatingArea>();
            foreach (KeyValuePair<RepeatingAreaBuilder, float> area in _areas)
            {
                if (area.Key.AreaType == RepeatingAreaType.Header)
                {
                    area.Key.SetPosition(new Envelope(left, top + headerHeight, width, area.Value));
                    headerHeight += area.Value;
                }
                else
                {
                    footerHeight += area.Value;
                    area.Key.SetPosition(new Envelope(left, Page.Height - bottom - footerHeight, width, area.Value));
                }
                areas.Add(area.Key.Build());
            }

            areas.AddRange(_fixedAreas.Select(area => area.Build()));

            var flowArea = new Envelope(left, top + headerHeight, width, Page.Height - top - bottom - headerHeight - footerHeight);
            var layout = new Layout(new LayoutPage(flowArea, areas), new LayoutPage(flowArea, areas));
            var content = new SectionContent
            {
                Items = Items.Select(item => BuilderUtils.Build<IContentItem>(item)).ToList()
            };

            DocumentBuilder.AddSectionToDocument(new Section(Page, layout, content));
            DocumentBuilder.CompleteNotBuiltSection(this);
        }
    }
}
