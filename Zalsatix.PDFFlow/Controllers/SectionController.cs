using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Events.Data;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Infrastructure.Services;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Document;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Rendering;

namespace Zalsatix.PDFFlow.Controllers
{
    /// <summary>
    /// Lays one section out on pages of its size: every section starts on a new page, and its items
    /// follow each other in the document flow area, each through its layouter's pipeline. A page is
    /// added when an item asks for a new context or for a page break; the repeating areas of a page
    /// are laid out when the page is added. One controller serves all sections of a document: the
    /// page count fields only get their number after the last section, when the total is known.
    /// </summary>
    internal class SectionController
    {
        private readonly IDocumentService _documentService;
        private readonly ILayoutProvider _layoutProvider;
        private readonly IRendererFactory _rendererFactory;
        private readonly IEventBus _eventBus;
        private readonly IMultilevelListService _multilevelListService;

        private ControllerContext _controllerContext;
        private Section _section;
        private uint _pageNumber;
        private LayoutEnvelope _flowArea;
        private bool _pageHasContent;
        private readonly List<PageCountPlace> _pageCounts = new List<PageCountPlace>();

        public SectionController(IDocumentService documentService, ILayoutProvider layoutProvider, IRendererFactory rendererFactory,
            IEventBus eventBus, IMultilevelListService multilevelListService)
        {
            _documentService = documentService;
            _layoutProvider = layoutProvider;
            _rendererFactory = rendererFactory;
            _eventBus = eventBus;
            _multilevelListService = multilevelListService;
        }

        public void Process(ControllerContext controllerContext, Section section)
        {
            _controllerContext = controllerContext ?? throw new ArgumentNullException(nameof(controllerContext));
            _section = section ?? throw new ArgumentNullException(nameof(section));

            AddPage();

            var items = section.Content.Items.Where(x => x != null).ToList();
            for (var i = 0; i < items.Count; i++)
            {
                BreakPage(items[i].PageBreak);
                KeepWithNext(items, i);
                LayoutItem(items[i]);
            }

            // The document's sections are all taken once the last one is being processed.
            if (controllerContext.Document.Sections.IsCompleted)
                DrawPageCounts();
        }

        /// <summary>
        /// Starts a new page for an item that asks for one; an item already at the top of an empty
        /// page of the right parity stays there.
        /// </summary>
        private void BreakPage(PageBreak pageBreak)
        {
            switch (pageBreak)
            {
                case PageBreak.NextPage:
                case PageBreak.NextColumn:
                    if (_pageHasContent)
                        AddPage();
                    break;
                case PageBreak.NextEvenPage:
                case PageBreak.NextOddPage:
                    var parity = pageBreak == PageBreak.NextEvenPage ? 0u : 1u;
                    if (_pageHasContent || _pageNumber % 2 != parity)
                        AddPage();
                    if (_pageNumber % 2 != parity)
                        AddPage();
                    break;
            }
        }

        /// <summary>
        /// Starts a new page before an item kept with the next one when, on the rest of this page,
        /// the kept items do not fit whole or the item after them could not even begin. The trial
        /// layout is not drawn, and its list numbers are kept apart from the document's. On an
        /// empty page nothing moves, since a new page would give no more room.
        /// </summary>
        private void KeepWithNext(IList<IContentItem> items, int index)
        {
            if (!_pageHasContent || !items[index].KeepWithNext)
                return;

            var context = new LayoutingContext
            {
                WorkArea = _flowArea,
                Page = _section.Page,
                PageNumber = _pageNumber,
                IsContextGetFromDocumentFlowArea = true
            };
            var bottom = _flowArea.Top + _flowArea.Height;
            var fits = true;
            _multilevelListService.SetIsRepeatingAreaLayoutedNow(true);
            try
            {
                for (var i = index; i < items.Count; i++)
                {
                    var item = items[i];
                    // An item that starts a page of its own is not kept with what comes before.
                    if (i > index && item.PageBreak != PageBreak.InFlow)
                        break;

                    // A paragraph is laid out whole in an area reaching past the bottom, so its
                    // lines can be measured; other layouters report synchronously what fits in
                    // the rest of the page.
                    var top = context.WorkArea.Top;
                    context.WorkArea = new LayoutEnvelope(_flowArea.Left, top, _flowArea.Width, item is Paragraph ? float.MaxValue : bottom - top);
                    context.Fixed = context.IsCell = item is Paragraph;
                    var result = _layoutProvider.GetLayouterFor(item).GetNextLayout(item, context);
                    result.ThrowIfFailed();

                    var unit = result.Snapshot.Unit;
                    if (!item.KeepWithNext)
                    {
                        var firstLine = unit?.LayoutUnits.FirstOrDefault();
                        fits = item is Paragraph
                            ? firstLine != null && unit.WorkArea.Top + firstLine.WorkArea.Top + firstLine.WorkArea.Height <= bottom
                            : unit != null;
                        break;
                    }
                    if (result.State != LayoutState.Completed || context.WorkArea.Top > bottom)
                    {
                        fits = false;
                        break;
                    }
                }
            }
            finally
            {
                _multilevelListService.SetIsRepeatingAreaLayoutedNow(false);
            }

            if (!fits)
                AddPage();
        }

        /// <summary>
        /// Runs the item's layouter pipeline: each result with a unit is drawn, and a result that
        /// wants more room gets a context on a new page through the same pipes, until the item is
        /// complete.
        /// </summary>
        private void LayoutItem(IContentItem item)
        {
            var layouter = _layoutProvider.GetLayouterFor(item);
            var input = new Pipe<LayoutingContext>();
            var output = new Pipe<LayoutResult>();
            var context = CreateFlowContext(input, output);

            layouter.BeginPipeline(item, context);
            try
            {
                input.Writer.Write(context);
                while (true)
                {
                    var result = output.Reader.Read();
                    result.ThrowIfFailed();

                    if (result.Snapshot.Unit != null)
                    {
                        Render(result.Snapshot);
                        _pageHasContent = true;
                    }

                    if (result.State == LayoutState.Completed)
                    {
                        _flowArea = context.WorkArea;
                        return;
                    }

                    // Nothing of the item fits even on an empty page, so another page would not
                    // help.
                    if (result.Snapshot.Unit == null && !_pageHasContent)
                        throw new NotEnoughSpaceException($"The {item.GetType().Name} does not fit in the document flow area of an empty page.");

                    AddPage();
                    context = CreateFlowContext(input, output);
                    input.Writer.Write(context);
                }
            }
            finally
            {
                // Ends the layouter's pipeline task.
                input.Writer.Complete();
            }
        }

        private void Render(LayoutSnapshot snapshot)
        {
            _rendererFactory.GetRenderer(snapshot.Item).Render(snapshot);
            if (snapshot.Item is Paragraph)
                CollectPageCounts(snapshot);
        }

        /// <summary>
        /// Notes where the paragraph's page count fields stand: the layouter only reserves their
        /// room, so the number is drawn there once the document's total is known. The baseline is
        /// found as the paragraph renderer finds it.
        /// </summary>
        private void CollectPageCounts(LayoutSnapshot snapshot)
        {
            var unit = snapshot.Unit;
            var pageHeight = (snapshot.Context.Parent?.Page?.Height).GetValueOrDefault(snapshot.Context.Page.Height);
            foreach (var line in unit.LayoutUnits)
            {
                foreach (var block in line.Blocks.Where(x => x.Element is PageCount))
                {
                    _pageCounts.Add(new PageCountPlace
                    {
                        PageNumber = snapshot.Context.PageNumber,
                        Field = (PageCount)block.Element,
                        X = unit.WorkArea.Left + line.WorkArea.Left + block.WorkArea.Left,
                        Y = pageHeight - unit.WorkArea.Top - line.WorkArea.Top - block.WorkArea.Top - block.Baseline
                    });
                }
            }
        }

        /// <summary>
        /// Writes the custom text and the document's page count into each page count field.
        /// </summary>
        private void DrawPageCounts()
        {
            var nativeDocument = _documentService.NativeDocument;
            var total = nativeDocument.CurrentPage.ToString(CultureInfo.InvariantCulture);
            foreach (var place in _pageCounts)
            {
                var font = place.Field.Font.Build();
                var graphics = nativeDocument.CreateGraphics(place.PageNumber);
                graphics.SaveState();
                graphics.BeginText();
                graphics.MoveTextPosition(place.X, place.Y);
                graphics.SetFont(font, font.Size, font.EncodingName, nativeDocument);
                if (!font.Color.IsTransparent)
                    graphics.SetFillColor(font.Color);
                graphics.ShowText(place.Field.CustomText + total);
                graphics.EndText();
                graphics.RestoreState();
            }
            _pageCounts.Clear();
        }

        private LayoutingContext CreateFlowContext(Pipe<LayoutingContext> input, Pipe<LayoutResult> output)
        {
            var context = new LayoutingContext
            {
                WorkArea = _flowArea,
                Page = _section.Page,
                PageNumber = _pageNumber,
                IsContextGetFromDocumentFlowArea = true,
                InputPipe = input,
                OutputPipe = output
            };
            _controllerContext.LayoutingContext = context;
            return context;
        }

        /// <summary>
        /// Adds a page of the section's size, takes its flow area and lays out its repeating areas.
        /// </summary>
        private void AddPage()
        {
            var page = _section.Page;
            _pageNumber = _documentService.AddNewPage(page.Width, page.Height);
            _pageHasContent = false;
            _eventBus.Publish(new NewPageCreated { PageNumber = _pageNumber });

            var layoutPage = GetLayoutPage();
            var flowArea = layoutPage != null && layoutPage.DocumentFlowArea.HasValue()
                ? layoutPage.DocumentFlowArea
                : GetPageFlowArea(page);
            _flowArea = new LayoutEnvelope(flowArea.Left, flowArea.Top, flowArea.Width, flowArea.Height);

            if (layoutPage?.RepeatingAreas != null)
                LayoutRepeatingAreas(layoutPage);
        }

        /// <summary>
        /// Odd pages take the odd layout and even pages the even one; either falls back to the
        /// other when missing.
        /// </summary>
        private LayoutPage GetLayoutPage()
        {
            var layout = _section.Layout;
            if (layout == null)
                return null;
            return _pageNumber % 2 == 1 ? layout.OddPage ?? layout.EvenPage : layout.EvenPage ?? layout.OddPage;
        }

        /// <summary>
        /// The page inside its margins; percent margins are shares of the page width or height.
        /// </summary>
        private static Envelope GetPageFlowArea(Page page)
        {
            var left = page.Width.TryConvertFromPercent(page.Margins.Left);
            var right = page.Width.TryConvertFromPercent(page.Margins.Right);
            var top = page.Height.TryConvertFromPercent(page.Margins.Top);
            var bottom = page.Height.TryConvertFromPercent(page.Margins.Bottom);
            return new Envelope(left, top, page.Width - left - right, page.Height - top - bottom);
        }

        /// <summary>
        /// Lays each area's items one after another in a fixed context at the area's position, so
        /// an item that does not fit fails instead of moving on to another page.
        /// </summary>
        private void LayoutRepeatingAreas(LayoutPage layoutPage)
        {
            _multilevelListService.SetIsRepeatingAreaLayoutedNow(true);
            try
            {
                foreach (var area in layoutPage.RepeatingAreas)
                {
                    var context = new LayoutingContext
                    {
                        WorkArea = new LayoutEnvelope(area.Position.Left, area.Position.Top, area.Position.Width, area.Position.Height),
                        Page = _section.Page,
                        PageNumber = _pageNumber,
                        Fixed = true
                    };

                    foreach (var item in area.Content.Items.Where(x => x != null))
                    {
                        var result = _layoutProvider.GetLayouterFor(item).GetNextLayout(item, context);
                        result.ThrowIfFailed();
                        if (result.Snapshot.Unit != null)
                            Render(result.Snapshot);
                    }
                }
            }
            finally
            {
                _multilevelListService.SetIsRepeatingAreaLayoutedNow(false);
            }
        }

        /// <summary>
        /// A page count field drawn on a page, with the start of its baseline in PDF coordinates.
        /// </summary>
        private sealed class PageCountPlace
        {
            public uint PageNumber { get; set; }
            public PageCount Field { get; set; }
            public float X { get; set; }
            public float Y { get; set; }
        }
    }
}
