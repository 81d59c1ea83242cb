/*
 * Lays out a Paragraph as a root LayoutUnit that holds one child unit per line, and each line
 * holds blocks of text, images or blank gaps. GetNextLayout checks the context, builds the root
 * and an optional list-marker block, then ProcessParagraphElements walks the content and hands
 * each element to the outline, text, inline-image or tab routines. BuildTextElement measures text
 * and fills the current block; FinalizeUnit closes a line by trimming, sizing, aligning baselines
 * and justifying it, checks that it fits, and appends it to the root. When a line does not fit,
 * GetNewContext writes a partial result to the context's output pipe and reads the next context
 * from the input pipe, so layout can continue on a new page. The ref parameters paragraphUnit,
 * currentUnit and currentBlock are replaced as lines close, so callers must keep passing the
 * updated references.
 */
namespace Zalsatix.PDFFlow.Layouting
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Zalsatix.PDFFlow.Builder;
    using Zalsatix.PDFFlow.Infrastructure;
    using Zalsatix.PDFFlow.Infrastructure.Layouting;
    using Zalsatix.PDFFlow.Infrastructure.Services;
    using Zalsatix.PDFFlow.Layouting.Data;
    using Zalsatix.PDFFlow.Models.Content;
    using Zalsatix.PDFFlow.Models.Enumerations;
    using Zalsatix.PDFFlow.Models.Exceptions;
    using Zalsatix.PDFFlow.Models.Fields;
    using Zalsatix.PDFFlow.Models.Shared;
    using Zalsatix.PDFFlow.Rendering;
    using Zalsatix.PDFFlow.Reflection;
    using Zalsatix.PDFFlow.UserUtils;
    using Zalsatix.PDFFlow.Utils;

    /// <summary>
    /// Instance fields such as LayoutingContext, _graphics and MultilineListElementShift are
    /// overwritten at the start of each GetNextLayout call and then shared by every private method
    /// for the rest of that call.
    /// </summary>
    internal class ParagraphLayouter : BaseLayouter<Paragraph>
    {
        private readonly INativeDocument _nativeDocument;
        private readonly ILayouter<Image> _imageLayouter;
        private readonly IOutlineService _outlineService;
        private readonly IMultilevelListService _multilevelListService;
        /// <summary>
        /// True only while BuildOutlineElement lays out an outline caption; FinalizeUnit passes it
        /// to LayoutUnitHorizontalAlignment, which then centers the caption's lines whatever
        /// alignment the paragraph has.
        /// </summary>
        private bool _isOutlineCaption;
        /// <summary>
        /// Created for the current page number at the start of GetNextLayout; every width, font box
        /// and text-fit measurement in the layouter goes through it.
        /// </summary>
        private Graphics _graphics;
        /// <summary>
        /// Extra left offset that CreateNewUnit adds to each new line, so wrapped lines of a list
        /// item start after the marker instead of under it; it is zero for non-list paragraphs.
        /// </summary>
        private float MultilineListElementShift;
        /// <summary>
        /// The image layouter lays out inline images in a nested context, the outline service
        /// supplies the entries for an outline element, and the list service holds numbering state
        /// that is cleared when a paragraph without a List is laid out.
        /// </summary>
        public ParagraphLayouter(INativeDocument nativeDocument, ILayouter<Image> imageLayouter, IOutlineService outlineService, IMultilevelListService multilevelListService)
        {
            _nativeDocument = nativeDocument;
            _imageLayouter = imageLayouter;
            _outlineService = outlineService;
            _multilevelListService = multilevelListService;
        }

        /// <summary>
        /// Lays out the whole paragraph in one call and returns the final result, which is marked
        /// complete; any partial results for earlier contexts are written to the output pipe along
        /// the way by GetNewContext.
        /// </summary>
        public override LayoutResult GetNextLayout(object paragraph, LayoutingContext layoutingContext)
        {
            var layoutingItem = ToItemType<Paragraph>(paragraph);

            if (layoutingContext == null)
                throw new ArgumentNullException(nameof(layoutingContext));

            // Graphics are tied to a page, so they are created again on every call from the
            // context's PageNumber.
            _graphics = _nativeDocument.CreateGraphics(layoutingContext.PageNumber);
            LayoutingContext = layoutingContext;

            if (layoutingItem.Tabs.Count > 0)
            {
                if (layoutingItem.HorizontalAlignment == HorizontalAlignment.Center || layoutingItem.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    throw new ArgumentException("Only paragraph with left alighment may contain tabulations.", nameof(paragraph));
                }
            }
            // Tabbed paragraphs are forced onto the Truncate branch of BuildTextElement; the
            // setting is written back onto the Paragraph itself, overriding what the caller chose.
            if (layoutingItem.Tabs.Count > 0)
            {
                layoutingItem.TextOverflowAction = TextOverflowAction.Truncate;
            }

            LayoutUnit paragraphUnit = null;
            // When the context is too short even for the vertical margins and borders,
            // RequestNewContext either swaps in a new context and returns true, or, in a fixed
            // document-flow context, returns false; in that case an incomplete NotEnoughArea
            // result with no lines is returned.
            if (!RequestNewContext(ref paragraphUnit, layoutingItem))
            {
                var result = CreateResult(ref paragraphUnit, layoutingItem, false);
                result.NotEnoughArea();
                return result;
            }

            // The root is built only after the context check, so its area comes from whichever
            // context is current at that point.
            paragraphUnit = CreateRootUnit(layoutingItem);
            paragraphUnit.ContentItemPart = ContentItemPart.Beginning;

            // Percent tab positions must become absolute before any tab lookup, because
            // GetNextTabulation compares positions directly with line offsets.
            CalculateRelativeTabulations(paragraphUnit, ref layoutingItem);
            // Only this first line receives FirstLineIndent; later lines come from
            // FinalizeComplete, which calls CreateNewUnit without an indent and so applies just
            // MultilineListElementShift.
            var currentUnit = CreateNewUnit(paragraphUnit, layoutingItem.FirstLineIndent);
            LayoutUnitBlock currentBlock = null;
            MultilineListElementShift = 0;
            if (layoutingItem.List != null)
            {
                // For a list item, the level and style are registered with the list service first,
                // because the marker text built next reads the current number from it; the
                // returned block starts right after the marker.
                _multilevelListService.CreateListLevelCacheElement(layoutingItem.List.Level, layoutingItem.List.NumerationStyle);
                currentBlock = CreateNewListTypeElementBlock(ref paragraphUnit, ref currentUnit, ref currentBlock, layoutingItem);
            }
            else
            {
                // A paragraph that is not a list item resets the list numbering state, so a later
                // list starts counting again.
                _multilevelListService.ClearList();
                currentBlock = CreateNewBlock(currentUnit);
            }

            // The root's top margin plus top border is consumed from the context height up front;
            // line heights are consumed later, one by one, in FinalizeComplete.
            LayoutingContext.ShrinkWorkArea(paragraphUnit.WorkArea.Margins.Top);

            ProcessParagraphElements(layoutingItem, ref paragraphUnit, ref currentUnit, ref currentBlock);

            // Cleared before the closing FinalizeUnit, so the spare unit that it creates carries
            // no list offset.
            MultilineListElementShift = 0;
            // A block that received content but was never added, such as the tail of the last text
            // run, joins the line here.
            if (currentBlock.Content != null)
            {
                AddBlockToUnit(currentUnit, currentBlock);
            }

            // The last line is closed with isLast true, which stops a justified paragraph from
            // stretching its final line; a trailing unit with no text and no image is dropped.
            if (currentUnit.Blocks.Any(x => x.Content != null || x.Element is InlineImageElement))
            {
                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, layoutingItem, true);
            }

            // Beginning becomes All when the paragraph never changed context; after a change
            // GetNextContextForUnit set Middle, which becomes End.
            paragraphUnit.ContentItemPart = paragraphUnit.ContentItemPart == ContentItemPart.Beginning ?
                                            ContentItemPart.All : ContentItemPart.End;
            return CreateResult(ref paragraphUnit, layoutingItem);
        }

        /// <summary>
        /// Wraps the paragraph in a LayoutResult whose snapshot holds the current context, links
        /// that snapshot to the root and to every line, and nulls the caller's root so that a fresh
        /// one must be built afterwards.
        /// </summary>
        private LayoutResult CreateResult(ref LayoutUnit paragraphUnit, Paragraph currentLayoutingItem, bool complete = true)
        {
            var result = new LayoutResult(currentLayoutingItem) { Snapshot = { Context = LayoutingContext } };

            // Snapshot.Unit is set only when the root holds at least one line; GetNewContext
            // relies on this to choose between PendingForNewContext and NotEnoughArea.
            if (paragraphUnit != null && paragraphUnit.LayoutUnits.Any())
            {
                foreach (var unit in paragraphUnit.LayoutUnits)
                {
                    unit.Snapshot = result.Snapshot;
                }
                result.Snapshot.Unit = paragraphUnit;
            }

            if (paragraphUnit != null)
            {
                paragraphUnit.Snapshot = result.Snapshot;
                if (paragraphUnit.Snapshot.Unit != null)
                {
                    // The stored root loses the item's vertical margins from its height and
                    // records them as its margins; for example, a root 120 high with top and
                    // bottom margins of 5 becomes 110 high with those margins.
                    paragraphUnit.Snapshot.Unit.WorkArea = paragraphUnit.Snapshot.Unit.WorkArea
                    .FromHeight(paragraphUnit.Snapshot.Unit.WorkArea.Height - paragraphUnit.Snapshot.Item.Margins.Vertical)
                    .FromMargins(paragraphUnit.Snapshot.Item.Margins);
                }
            }
            // Callers pass the root by ref, so after this line their variable is null until they
            // build a new root.
            paragraphUnit = null;
            if (complete)
                result.Complete();

            return result;
        }

        /// <summary>
        /// Walks the content in order and sends each element to its handler. A tab followed by
        /// content is deferred by setting tabulationIsWaitingForExecution, so that the stop can be
        /// placed once the width of the following group is known. The three ref counters are
        /// budgets that TabulationPrepare fills and BuildTextElement consumes.
        /// </summary>
        private void ProcessParagraphElements(Paragraph currentLayoutingItem, ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock)
        {
            // count is how many elements of the current tab group are still drawn,
            // tabulatedElementsWidth is the width left for them, and allCountTabulatedElements is
            // the group's full size up to the next tab; elements beyond count are skipped.
            var tabulationIsWaitingForExecution = false;
            TabulationType? previousTabulationType = null;
            var count = 0;
            var tabulatedElementsWidth = 0f;
            var allCountTabulatedElements = 0;

            for (var i = 0; i < currentLayoutingItem.Content.Count; i++)
            {
                var element = currentLayoutingItem.Content.ElementAt(i);

                if (element == null)
                {
                    throw new NullReferenceException($"A null element in the paragraph content at the position {i}");
                }

                // An outline expands into one line per entry from the outline service, handled
                // entirely by BuildOutlineElement.
                if (element is Outline outline)
                {
                    BuildOutlineElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, outline);
                }
                else if (element is FormattedTextElement textElement)
                {
                    // A deferred tab is resolved before the first element after it, so that the
                    // gap is inserted ahead of that element's blocks.
                    if (tabulationIsWaitingForExecution)
                    {
                        TabulationPrepare(i, ref count, ref allCountTabulatedElements,
                            ref previousTabulationType, ref currentUnit, ref paragraphUnit, ref currentBlock, currentLayoutingItem, ref tabulatedElementsWidth);

                        tabulationIsWaitingForExecution = false;
                    }

                    // The element's own margins narrow the block and move it down by the top
                    // margin before the text is placed.
                    currentBlock.WorkArea = currentBlock.WorkArea.FromMargins(textElement.Margins).FromTop(textElement.Margins.Top);
                    BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, textElement, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements);

                    // GetContent returns one space for a PageCount, so after it a run of spaces is
                    // added whose width matches CustomText followed by LengthOfNumber nines in the
                    // element's font; with a LengthOfNumber of 3, the text "999" is measured.
                    if (textElement is PageCount pageCount)
                    {
                        var fontLocal = pageCount.Font.Build();
                        var measure = _graphics.TextWidth(pageCount.CustomText + new string('9', pageCount.LengthOfNumber), fontLocal, _nativeDocument);
                        string gapText = CalculateGapText(measure, fontLocal);

                        TextElementBuilder gapElement = CreateElement(FontBuilder.FromFont(pageCount.Font.Build()), gapText);

                        BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem,
                                         gapElement.Build() as FormattedTextElement, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements);
                    }
                }
                else if (element is InlineImageElement inlineImage)
                {
                    // Unlike the text branch, the flag is not cleared here but at the end of the
                    // image branch, after the image block has been added.
                    if (tabulationIsWaitingForExecution)
                    {
                        TabulationPrepare(i, ref count, ref allCountTabulatedElements,
                            ref previousTabulationType, ref currentUnit, ref paragraphUnit, ref currentBlock, currentLayoutingItem, ref tabulatedElementsWidth);
                    }

                    // If the image is wider than what is left of the line, the line is closed
                    // first so that the image starts a new line.
                    if (currentBlock.WorkArea.Width < inlineImage.Width)
                        FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);

                    // BuildInlineImage returns null when the image layouter needs a new context;
                    // the paragraph then moves on, retries once in a fresh block, and throws if
                    // the image still does not fit.
                    currentBlock = BuildInlineImage(inlineImage, currentBlock);

                    if (currentBlock == null)
                    {
                        GetNextContextForUnit(ref paragraphUnit, currentUnit, currentLayoutingItem, LayoutingContext.Fixed, LayoutingContext.IsCell);

                        currentBlock = CreateNewBlock(currentUnit);
                        currentBlock = BuildInlineImage(inlineImage, currentBlock);

                        if (currentBlock == null)
                            throw new NotEnoughSpaceException("The image is larger than the available space on the document.");
                    }

                    AddBlockToUnit(currentUnit, currentBlock);
                    // The next element starts in a new block placed right after the image.
                    currentBlock = CreateNewBlock(currentUnit);
                    tabulationIsWaitingForExecution = false;
                }
                else if (element is TabSymbolElement)
                {
                    // A tab that is last or followed by another tab has no text to align, so its
                    // gap is inserted at once up to the next stop beyond the current end;
                    // otherwise it waits for the next element.
                    if (IsEmptyTabulation(i, currentLayoutingItem))
                    {
                        var tabulation = GetNextTabulation(GetEndOfPreviousBlocks(currentUnit), currentLayoutingItem);

                        // With no stop to the right of the current end, the tab symbol is ignored.
                        if (tabulation == null) continue;

                        InsertTabulation(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem,
                                         tabulation, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements);

                        previousTabulationType = tabulation.Type;
                    }
                    else
                        tabulationIsWaitingForExecution = true;
                }
                else
                    throw new NotImplementedException("Paragraph element of type " + element.GetType().FullName + " is not supported");
            }
        }

        /// <summary>
        /// Finds the stop for the group starting at element i, computes that group's width and
        /// count, and inserts the gap before it. Stops at or beyond the context's width are
        /// ignored, so the text then continues without a gap.
        /// </summary>
        private void TabulationPrepare(int i, ref int count, ref int allCountTabulatedElements, ref TabulationType? previousTabulationType,
                                       ref LayoutUnit currentUnit, ref LayoutUnit paragraphUnit, ref LayoutUnitBlock currentBlock,
                                       Paragraph currentLayoutingItem, ref float tabulatedElementsWidth)
        {
            // isRight is passed as the including flag, so a stop exactly at the current end is
            // eligible except right after a Right stop.
            var isRight = !previousTabulationType.HasValue || previousTabulationType != TabulationType.Right;
            // After a Left stop, while its group still has elements to draw, no new stop is looked
            // up and the text simply continues.
            if (count > 0 && previousTabulationType != null && previousTabulationType == TabulationType.Left)
                return;
            var closestTabulation = GetNextTabulation(GetEndOfPreviousBlocks(currentUnit), currentLayoutingItem, isRight);
            if (closestTabulation != null && closestTabulation.Position < LayoutingContext.WorkArea.Width)
            {
                CalculateTabulatedElementsWidthAndCount(
                    paragraphUnit, currentUnit, currentLayoutingItem, i, previousTabulationType, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements
                    );
                InsertTabulation(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem,
                                    closestTabulation, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements, i);
                previousTabulationType = closestTabulation.Type;
            }
        }

        /// <summary>
        /// The end of a line is the root's full work-area width, the same measure that percent tabs
        /// are resolved against.
        /// </summary>
        private XUnit GetEndOfCurrentLine(LayoutUnit paragraphUnit)
        {
            return paragraphUnit.WorkArea.Width;
        }

        /// <summary>
        /// Wraps text in a builder with the given font; used for filler runs of spaces such as tab
        /// gaps and PageCount reserves.
        /// </summary>
        private TextElementBuilder CreateElement(FontBuilder font, string text)
        {
            var element = TextElementBuilder.WithContent(text);
            element.SetFont(font);
            return element as TextElementBuilder;
        }

        /// <summary>
        /// Renders an outline. The current line is flushed, the caption is laid out centered on its
        /// own lines, and each entry then gets its own line: caption text on the left, the page
        /// number pushed to the right edge, and an underlined spacing block between them whose
        /// Destination is the entry.
        /// </summary>
        private void BuildOutlineElement(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock, Paragraph currentLayoutingItem, Outline outline)
        {
            // Entries are ordered by page and then by their Top value, giving the order in which
            // the lines are produced.
            var outlineElements = _outlineService
                .GetOutlineElements()
                .OrderBy(x => x.PageNumber)
                .ThenBy(x => x.Top)
                .ToList();

            // With no entries nothing is emitted, not even the caption, and the current line is
            // left open.
            if (!outlineElements.Any())
                return;

            if (currentBlock.Content != null)
            {
                AddBlockToUnit(currentUnit, currentBlock);
            }

            if (currentUnit.Blocks.Any(x => x.Content != null))
            {
                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
            }

            if (outline.Caption != null && outline.Caption.Content.Any())
            {
                _isOutlineCaption = true;
                var count = 0;
                var tabulatedElementsWidth = 0f;
                // The same zero local is passed for both tab counters, so BuildTextElement's tab
                // logic stays inactive for the caption.
                BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, outline.Caption, ref count, ref tabulatedElementsWidth, ref count);

                if (currentBlock.Content != null)
                {
                    AddBlockToUnit(currentUnit, currentBlock);
                }

                if (currentUnit.Blocks.Any(x => x.Content != null))
                {
                    FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
                }

                _isOutlineCaption = false;
            }

            // Captions and page numbers share this font; the spacing block uses a clone of it with
            // an underline added.
            var fontBuilder = outline.Font;

            foreach (var outlineElement in outlineElements)
            {
                // Entries are indented by level times LevelLeftIndent, so level 2 with an indent
                // of 10 shifts by 20 and narrows the line by 20; the shift does not build up
                // because each entry starts on a new unit from FinalizeUnit.
                if (outlineElement.Level > 0 && outline.LevelLeftIndent > 0)
                {
                    var localLeftIndent = outline.LevelLeftIndent * outlineElement.Level;
                    currentUnit.WorkArea = currentUnit.WorkArea
                        .FromWidth(currentUnit.WorkArea.Width - localLeftIndent)
                        .FromLeft(currentUnit.WorkArea.Left + localLeftIndent);
                    currentBlock.WorkArea = currentBlock.WorkArea.Offset(localLeftIndent);
                }

                var caption = BuilderUtils.Build<IContentItem>(TextElementBuilder
                    .WithContent(outlineElement.Caption)
                    .SetFont(fontBuilder)
                    .SetBackColor(outline.BackgroundColor)) as TextElement;
                var count = 0;
                var tabulatedElementsWidth = 0f;
                BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, caption, ref count, ref tabulatedElementsWidth, ref count, outlineElement);

                // The caption's right edge is where the spacing block will start.
                var previousBlock = currentUnit.Blocks.Last();
                var width = previousBlock.WorkArea.Width;
                var rightSide = previousBlock.WorkArea.Left + width;

                var pageNumber = BuilderUtils.Build<ParagraphElement>(TextElementBuilder
                    .WithContent(outlineElement.PageNumber.ToString())
                    .SetFont(fontBuilder)
                    .SetBackColor(outline.BackgroundColor)) as TextElement;
	            BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, pageNumber, ref count, ref tabulatedElementsWidth, ref count, outlineElement);

                // The page number block is moved so that it ends at the line's right edge; with a
                // unit width of 400 and a number width of 12, its left becomes 388.
                var lastBlock = currentUnit.Blocks.Last();
                var textWidth = lastBlock.WorkArea.Width;
                var leftShiftForPageNumberBlock = currentUnit.WorkArea.Width - textWidth;
                lastBlock.WorkArea = lastBlock.WorkArea.FromLeft(leftShiftForPageNumberBlock);

                // The spacing element has no text and uses a cloned font, so outline.Font keeps no
                // underline.
                var spacingText = TextElementBuilder
                    .WithContent(Enumerable.Empty<string>())
                    .SetFont(ObjectCopier.Clone(fontBuilder).SetUnderline(outline.SpacingUnderlineStroke, outline.SpacingUnderlineColor))
                    .SetBackColor(outline.BackgroundColor);

                // The spacing block copies the number's baseline, x-height and height so that its
                // underline lines up with the text; with a caption ending at 150 and the number at
                // 388, it is 238 wide.
                currentBlock.Destination = outlineElement;
                currentBlock.Element = BuilderUtils.Build<ParagraphElement>(spacingText);
                currentBlock.Baseline = lastBlock.Baseline;
                currentBlock.XHeight = lastBlock.XHeight;
                currentBlock.WorkArea = currentBlock.WorkArea.FromHeight(lastBlock.WorkArea.Height);
                currentBlock.WorkArea = currentBlock.WorkArea.FromLeft(rightSide);
                currentBlock.WorkArea = currentBlock.WorkArea.FromWidth(leftShiftForPageNumberBlock - rightSide);
                AddBlockToUnit(currentUnit, currentBlock);

                // Each entry closes its own line, not as the last line, so a justified paragraph
                // stretches it too.
                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
            }
        }

        /// <summary>
        /// Removes trailing whitespace from the last block's text and subtracts the width of one
        /// space from that block; the line's width is then recomputed as the sum of block widths
        /// and horizontal margins.
        /// </summary>
        private void RemakeUnitMinusSpace(LayoutUnit currentUnit, Font font)
        {
            var space = 0f;
            // The width of a single space in this font is written into space; float.MaxValue as
            // the limit means the space always fits.
            _graphics.MeasureText(" ", font, float.MaxValue, false, ref space, _nativeDocument);
            var lastBlock = currentUnit.Blocks[currentUnit.Blocks.Count - 1];
            if (lastBlock.Content is string text && text.EndsWith(" "))
            {
                lastBlock.Content = text.TrimEnd();
                lastBlock.WorkArea = lastBlock.WorkArea.FromWidth(lastBlock.WorkArea.Width - space);
                currentUnit.WorkArea = currentUnit.WorkArea.FromWidth(currentUnit.Blocks.Sum(x => x.WorkArea.Width + x.WorkArea.Margins.Horizontal));
            }
        }

        /// <summary>
        /// Places one text element into blocks. The font box gives the baseline (its top) and the
        /// line height; each content line is measured against the current block width, and what
        /// fits becomes a block. A line that runs out of room is closed with FinalizeUnit and the
        /// rest continues on the next line. isGap marks tab filler, which bypasses the tab
        /// counters.
        /// </summary>
        private void BuildTextElement(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock, Paragraph currentLayoutingItem,
                                      FormattedTextElement textElement, ref int count, ref float tabulatedElementsWidth, ref int allCountTabulatedElements, object destinationElement = null, bool isGap = false)
        {
            _graphics.EnableMultibyteEncodingAndCIDFont(textElement.Font.Build());
            var rect = _graphics.GetFontBBox(textElement.Font.Build(), _nativeDocument);
            var baseline = rect.Top;
            var xHeight = _graphics.GetFontXHeight(textElement.Font.Build(), _nativeDocument);
            // The height spans the font box scaled by LineSpacing; for example, a box top of 9, a
            // bottom of -3 and a spacing of 1.5 give 18.
            var height = (Math.Abs(rect.Top) + Math.Abs(rect.Bottom)) * currentLayoutingItem.LineSpacing;

            var lines = GetContent(textElement);
            var hasTabulations = false;
            if (currentLayoutingItem.Tabs.Count > 0)
            {
                if (lines.Count > 1)
                {
                    throw new Exception($"In a Paragraph with Tabulations, TextElement.Content should contain no more than one line.\nWrong TextElement Content:\n{string.Join("\n", lines.Select(i => i.ToString()).ToList())}.\nPass all TextElement's content as one string or don't add tabulations to the Paragraph.Tabs collection.");
                }
                // A zero position would place a stop at the line start, which is rejected for
                // every tabbed element.
                if (currentLayoutingItem.Tabs.Where(t => t.Position == 0).Any())
                {
                    throw new Exception("The Tabulation Position cannot be equal to 0.");
                }
            }
            // When count is positive, this element is one of the drawn members of the current tab
            // group and will be clipped to the remaining width. When count is zero but
            // allCountTabulatedElements is positive, the element belonged to the group but did not
            // fit and is dropped; for example, with 2 of 3 fitting, the third element returns
            // here.
            if (!isGap)
                if (count > 0)
                {
                    hasTabulations = true;
                    count--;
                    allCountTabulatedElements--;
                }
                else if (allCountTabulatedElements > 0)
                {
                    allCountTabulatedElements--;
                    return;
                }

            // Each entry of the content list is a separate line; a null entry is treated as empty
            // and adds no block.
            var localLines = lines.Count;

            for (var k = 0; k < localLines; k++)
            {
                var line = lines[k] ?? string.Empty;
                // Tabbed text is shortened to the remaining group width before any block is
                // measured.
                CutLineIfNeededForTabulation(ref line, hasTabulations, textElement.Font.Build(), tabulatedElementsWidth);

                var index = 0;
                var width = 0f;
                while (index < line.Length)
                {
                    var text = line.Substring(index, line.Length - index);

                    // The return value is used as the number of characters from text that fit into
                    // the current block width, with zero meaning none fit; the measured width is
                    // written into width.
                    var indexOffset = _graphics.MeasureText(text, textElement.Font.Build(), currentBlock.WorkArea.Width, true, ref width, _nativeDocument);
                    string content;
                    // When nothing fits, the paragraph's TextOverflowAction decides between
                    // throwing, truncating, adding an ellipsis or wrapping; each continue retries
                    // the same index on the new line.
                    if (indexOffset == 0)
                    {
                        var textOverflowAction = currentLayoutingItem.TextOverflowAction;

                        switch (textOverflowAction)
                        {
                            case TextOverflowAction.Throw:
                                // Throw raises only when the line has no blocks or holds a block
                                // without content; otherwise the trailing space is trimmed and the
                                // text wraps to the next line.
                                if (!currentUnit.Blocks.Any() || currentUnit.Blocks.Count(b => b.Content == null) > 0)
                                    throw new InvalidOperationException("Paragraph text is too long. Exceptions is thrown because TextOverflowAction is set to Throw. Please, set other value of TextOverflowAction to not to see this error.");
                                RemakeUnitMinusSpace(currentUnit, textElement.Font.Build());
                                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
                                continue;
                            case TextOverflowAction.Truncate:
                                if (currentBlock.WorkArea.Width > 0 && currentUnit.Blocks.Any(x => x.Content != null))
                                {
                                    // The helper finalizes whenever any block on the line has
                                    // content, which the enclosing condition already requires, so
                                    // the text moves to a new line and is measured again.
                                    FinalizeUnitIfAnyBlockContainsNullContent(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, textElement.Font.Build(), out var finalized);

                                    if (finalized)
                                        continue;

                                    indexOffset = FinalizeUnitIfCurrentBlockIsTheLastOne(ref paragraphUnit, ref currentUnit, currentBlock, currentLayoutingItem, text, textElement.Font.Build(), ref width, out finalized);

                                    if (finalized)
                                        continue;

                                    indexOffset = CalculateBlockContentWithOverflowAction(false, line, index, indexOffset, textElement.Font.Build(), out content);
                                }
                                else
                                {
                                    // On an empty line or one with no remaining width, the text is
                                    // measured again with the other flag. If even that fits
                                    // nothing, the rest of the line is dropped and the line is
                                    // closed.
                                    var indexOffsetWithoutTruncation = _graphics.MeasureText(text, textElement.Font.Build(), currentBlock.WorkArea.Width, false, ref width, _nativeDocument);

                                    if (indexOffsetWithoutTruncation == 0)
                                    {
                                        index = line.Length;
                                        FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
                                        continue;
                                    }
                                    else
                                    {
                                        // The part of the word that did not fit is discarded: the
                                        // next position jumps past the first space, or to the end
                                        // of the line. With "abcdef ghi" and 4 characters fitting,
                                        // "abcd" is placed and the text resumes at "ghi".
                                        var nextElementIndex = text.IndexOf(' ') + 1;
                                        if ((nextElementIndex > 0) && (nextElementIndex < line.Length))
                                            indexOffset = nextElementIndex;
                                        else
                                            indexOffset = line.Length;

                                        // The block receives exactly the characters that fit
                                        // without truncation.
                                        content = line.Substring(index, indexOffsetWithoutTruncation);
                                    }
                                }
                                break;

                            case TextOverflowAction.Ellipsis:
                                // An ellipsis is attempted only when the block is wider than
                                // "..."; otherwise the line is closed and the text retried on the
                                // next one.
                                if (currentBlock.WorkArea.Width > _graphics.TextWidth("...", textElement.Font.Build(), _nativeDocument))
                                {
                                    FinalizeUnitIfAnyBlockContainsNullContent(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, textElement.Font.Build(), out var finalized);

                                    if (finalized)
                                        continue;

                                    // Unlike the Truncate path, this measurement can be reached
                                    // with an empty line; a result of zero closes the line.
                                    indexOffset = FinalizeUnitIfCurrentBlockIsTheLastOne(ref paragraphUnit, ref currentUnit, currentBlock, currentLayoutingItem, text, textElement.Font.Build(), ref width, out finalized);

                                    if (finalized)
                                        continue;

                                    // The returned offset moves past the next space, so the rest
                                    // of the cut word is hidden behind the ellipsis.
                                    indexOffset = CalculateBlockContentWithOverflowAction(true, line, index, indexOffset, textElement.Font.Build(), out content);
                                }
                                else
                                {
                                    FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
                                    continue;
                                }

                                break;

                            // Any other overflow action simply wraps: the line is closed and the
                            // same text is measured on the next one.
                            default:

                                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
                                continue;
                        }
                    }
                    else
                    {
                        // Normal case: the fitting prefix becomes the block; the guard falls back
                        // to the whole remainder if the offset would run past the end of the line.
                        content = index + indexOffset <= line.Length ? line.Substring(index, indexOffset) : text;
                    }

                    currentBlock.Element = textElement;
                    currentBlock.Content = content;
                    currentBlock.Baseline = (float)baseline;
                    currentBlock.XHeight = xHeight;
                    // The block is sized to the measured width of its final text and to the font
                    // line height; AddBlockToUnit later grows the line height to the tallest
                    // block.
                    currentBlock.WorkArea = currentBlock.WorkArea
                        .FromHeight(height)
                        .FromWidth(_graphics.TextWidth(content, textElement.Font.Build(), _nativeDocument));

                    var contentWidth = _graphics.TextWidth(content, textElement.Font.Build(), _nativeDocument);

                    var reachedTabWidth = false;
                    // Inside a tab group, characters are removed from the end until the text is
                    // within 1 point of the remaining group width, which then shrinks by what was
                    // used; once any cut happens the rest of the line is abandoned.
                    if (hasTabulations)
                    {
                        while ((contentWidth - tabulatedElementsWidth) > 1f)
                        {
                            content = content.Substring(0, content.Length - 1);
                            contentWidth = _graphics.TextWidth(content, textElement.Font.Build(), _nativeDocument);
                            reachedTabWidth = true;
                        }
                        currentBlock.WorkArea = currentBlock.WorkArea.FromWidth(contentWidth);
                        currentBlock.Content = content;
                        tabulatedElementsWidth -= contentWidth;
                    }

                    // Only outline entries pass a destination, which links the block to that
                    // entry.
                    if (destinationElement != null)
                    {
                        currentBlock.Destination = destinationElement;
                    }
                    AddBlockToUnit(currentUnit, currentBlock);

                    currentBlock = CreateNewBlock(currentUnit);

                    if (reachedTabWidth)
                    {
                        break;
                    }

                    // Advancing by indexOffset moves to the next unplaced character, or past a
                    // skipped word on the Truncate and Ellipsis paths.
                    index += indexOffset;

                    // Leftover text or a text ending in a newline means the current line is full,
                    // so it is closed before the loop places the rest.
                    if (index < line.Length || text.EndsWith("\n"))
                    {
                        FinalizeUnitIfAnyBlockContainsNullContent(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, textElement.Font.Build(), out _);
                    }
                }

                // Between entries of the content list, the pending block is added and the line
                // closed, which acts as an explicit line break; a line with no content is not
                // closed, so an empty entry adds no blank line.
                if (k < localLines - 1)
                {
                    if (currentBlock.Content != null)
                    {
                        AddBlockToUnit(currentUnit, currentBlock);
                    }

                    if (currentUnit.Blocks.Any(x => x.Content != null))
                    {
                        RemakeUnitMinusSpace(currentUnit, textElement.Font.Build());
                        FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets finalized to whether any block on the line has content; if so, it trims the
        /// trailing space using the given font and closes the line.
        /// </summary>
        private void FinalizeUnitIfAnyBlockContainsNullContent(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock, Paragraph currentLayoutingItem, in Font fontUsedToRemoveSpacesFromEndOfUnitBlocks, out bool finalized)
        {
            finalized = currentUnit.Blocks.Any(x => x.Content != null);

            if (finalized)
            {
                RemakeUnitMinusSpace(currentUnit, fontUsedToRemoveSpacesFromEndOfUnitBlocks);
                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);
            }
        }

        /// <summary>
        /// Measures the text with the second fit mode; when nothing fits, the line is closed and
        /// finalized is true. The count of fitting characters is returned either way. The block is
        /// passed by value, so the caller keeps its own block variable.
        /// </summary>
        private int FinalizeUnitIfCurrentBlockIsTheLastOne(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, LayoutUnitBlock currentBlock, Paragraph currentLayoutingItem,
                                                            string currentText, in Font font, ref float currentWidth, out bool finalized)
        {
            var indexOffset = _graphics.MeasureText(currentText, font, currentBlock.WorkArea.Width, false, ref currentWidth, _nativeDocument);

            finalized = indexOffset == 0;

            if (finalized)
                FinalizeUnit(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem, false);

            return indexOffset;
        }

        /// <summary>
        /// Builds the visible part of a cut word: the fitting characters with leading and trailing
        /// space trimmed, shortened from the end while the measured slice plus the ellipsis is
        /// wider than that trimmed text, and followed by the ellipsis if one is used. It returns
        /// how far the caller should advance.
        /// </summary>
        private int CalculateBlockContentWithOverflowAction(bool hasEllipsis, string line, int index, int indexOffset, in Font font, out string blockContent)
        {
            var ellipsis = hasEllipsis ? "..." : "";

            // If only spaces fit, the content becomes just the ellipsis, or empty for Truncate.
            blockContent = line.Substring(index, indexOffset).Trim();

            if (string.IsNullOrEmpty(blockContent))
                blockContent = ellipsis;

            var tempWidth = _graphics.TextWidth(blockContent, font, _nativeDocument);

            // Each pass removes one character and any trailing spaces; the loop stops once the
            // width condition fails or the content is empty.
            while (_graphics.TextWidth(line.Substring(index, blockContent.Length) + ellipsis, _nativeDocument) > tempWidth
                    && blockContent.Length >= 1)
            {
                blockContent = blockContent.Substring(0, blockContent.Length - 1).TrimEnd();
            }

            // For Truncate, the ellipsis is empty, so nothing is appended.
            blockContent += ellipsis;

            //for the case there's no "space" any more
            var spaceIndex = line.TrimEnd().IndexOf(" ", index + indexOffset, StringComparison.Ordinal);

            if (spaceIndex < 0)
            {
                return line.Length - index;
            }

            // Example: in "hello wonderful world" with index 0 and 9 characters fitting, the next
            // space is at 15, so 16 is returned and the text resumes at "world".
            return spaceIndex - index + 1;
        }

        /// <summary>
        /// Turns a paragraph element into its lines of text: text elements give their content list,
        /// URLs give their display text, and dates, page numbers and page counts give a single
        /// computed line. Any other type throws.
        /// </summary>
        private IReadOnlyList<string> GetContent(object element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            switch (element)
            {
                case TextElement textElement:
                    return textElement.Content;

                case TextElementBuilder textElement:
                    return textElement.Content;

                case Url url:
                    return new List<string> {url.DisplayText};

                case UrlBuilder urlBuilder:
                    return new List<string> {urlBuilder.DisplayText};

                case DateBuilder dateElement:
                    // FormatProvider is used as a format string for the date; when it is blank,
                    // the current culture's default format applies.
                    return new List<string>
                    {
                        !string.IsNullOrWhiteSpace(dateElement.FormatProvider) ?
                            dateElement.Value.ToString(dateElement.FormatProvider) :
                            dateElement.Value.ToString(CultureInfo.CurrentCulture)
                    };

                case PageNumber pageNumber:

                    // A page number is shown only when it has no Offset or the page number is past
                    // it; otherwise an empty list is returned and the element adds no text.
                    if (!pageNumber.Offset.HasValue || LayoutingContext.PageNumber > pageNumber.Offset.Value)
                    {
                        var pageNumberString = string.Empty;

                        if (!string.IsNullOrEmpty(pageNumber.CustomText))
                            pageNumberString += pageNumber.CustomText;

                        // PageNumberStart shifts the count so that numbering begins at that value;
                        // page 2 with a start of 5 gives 2 + 4 = 6.
                        var currentPageNumber = (int)LayoutingContext.PageNumber +
                            (LayoutingContext.Page.PageNumberStart > 0 ? (int)LayoutingContext.Page.PageNumberStart - 1 : 0);

                        pageNumberString += NumerationFormatter.GetFormattedNumber(currentPageNumber, LayoutingContext.Page.NumerationStyle);

                        return new List<string> {pageNumberString};
                    }

                    return new List<string>();

                case PageCount pageCount:

                    // Only a single space is returned; the room for the count itself is reserved
                    // by ProcessParagraphElements after the element is built.
                    var gapText = " ";
                    return new List<string> { gapText };


                default:
                    throw new NotImplementedException("Can't get content. The paragraph element of type " + element.GetType().FullName + " is not supported");
            }
        }

        /// <summary>
        /// Positions a finished line. Justified paragraphs stretch every line except the last;
        /// otherwise the whole line is shifted right by an indent, which is zero for left
        /// alignment, and the indent is also added to the line's left margin.
        /// </summary>
        private void LayoutUnitHorizontalAlignment(LayoutUnit currentUnit, LayoutUnit paragraphUnit, HorizontalAlignment? alignment, bool justifyAlignment, bool isLast, bool isOutlineCaption)
        {
            if (justifyAlignment)
            {
                if (!isLast)
                    JustifyUnit(currentUnit, paragraphUnit);
            }
            else
            {
                var indent = 0f;
                if (alignment == HorizontalAlignment.Center || isOutlineCaption)
                {
                    indent = (paragraphUnit.WorkArea.Width - currentUnit.WorkArea.Margins.Left - currentUnit.WorkArea.Width) / 2;
                }
                else if (alignment == HorizontalAlignment.Right)
                {
                    // Right alignment moves the line so that its right edge meets the paragraph's
                    // width.
                    indent = paragraphUnit.WorkArea.Width - currentUnit.WorkArea.Right;
                }
                currentUnit.WorkArea = currentUnit.WorkArea.Offset(indent).FromLeftMargin(currentUnit.WorkArea.Margins.Left + indent);
            }
        }

        /// <summary>
        /// Spreads the leftover width over the gaps between words by setting a word spacing on
        /// every block, then shifts each block right by how much the blocks before it grew and
        /// resizes the line to the new total.
        /// </summary>
        private void JustifyUnit(LayoutUnit unit, LayoutUnit paragraphUnit)
        {
            // The gap count is the number of words minus one, taken from the concatenated text of
            // all blocks; blocks without text, such as images, add nothing.
            var wordsInUnitCount = string.Concat(unit.Blocks.Select(x => x.Content as string))
                                         .Trim().Split(' ').Length - 1;

            var wordSpace = (paragraphUnit.WorkArea.Width - unit.WorkArea.Margins.Horizontal - unit.WorkArea.Width) / wordsInUnitCount;
            // The spacing is clamped to the range -30 to 300, so a short line is not spread across
            // the whole width.
            wordSpace = wordSpace > 300 ? 300 : wordSpace < -30 ? -30 : wordSpace;
            var leftGap = 0f;
            // Blocks are processed left to right so that leftGap holds the total growth of the
            // blocks already handled.
            foreach (var block in unit.Blocks)
            {
                block.WorkArea = block.WorkArea.Offset(leftGap);
                block.WordSpace = wordSpace;

                var newBlockWidth = 0f;
                if (block.Content != null)
                {
                    newBlockWidth = _graphics.TextWidth(block.Content as string, ((FormattedTextElement)block.Element).Font.Build(), _nativeDocument, wordSpace);
                }
                else
                {
                    newBlockWidth = block.WorkArea.Width;
                }

                // Non-text blocks keep their width, so they add nothing to the shift of later
                // blocks.
                leftGap += (newBlockWidth - block.WorkArea.Width);

                block.WorkArea = new LayoutEnvelope(block.WorkArea.Left, block.WorkArea.Top, newBlockWidth, block.WorkArea.Height);
            }
            unit.WorkArea = new LayoutEnvelope(unit.WorkArea.Left, unit.WorkArea.Top,
                unit.Blocks.Sum(x => x.WorkArea.Width + x.WorkArea.Margins.Horizontal), unit.WorkArea.Height);
        }

        private static LayoutUnitBlock CreateNewBlock(LayoutUnit unit)
        {
            return new LayoutUnitBlock
            {
                WorkArea = new LayoutEnvelope(
                    unit.Blocks.Sum(x => x.WorkArea.Width + x.WorkArea.Margins.Horizontal + (x.Element?.Paddings.Horizontal ?? 0)),
                    0,
                    unit.WorkArea.Width - unit.Blocks.Sum(x => x.WorkArea.Width + x.WorkArea.Margins.Horizontal + (x.Element?.Paddings.Horizontal ?? 0)),
                    0
                )
            };
        }

        /// <summary>
        /// The line's height grows to its tallest block, keeping the line's margins.
        /// </summary>
        private static void AddBlockToUnit(LayoutUnit unit, LayoutUnitBlock block)
        {
            if (block.WorkArea.Height > unit.WorkArea.Height)
                unit.WorkArea = new LayoutEnvelope(unit.WorkArea.Left, unit.WorkArea.Top,
                    unit.WorkArea.Width, block.WorkArea.Height, unit.WorkArea.Margins);

            unit.Blocks.Add(block);
        }

        /// <summary>
        /// Lines are stacked: a new line's top is the total height of the lines already in the
        /// root. Its left and left margin are the indent plus the list shift; with an indent of 20
        /// and no shift in a root 400 wide, it starts at 20 and is 380 wide.
        /// </summary>
        private LayoutUnit CreateNewUnit(LayoutUnit parent, float lineIndent = 0)
        {
            return new LayoutUnit {
                WorkArea = new LayoutEnvelope(
                    lineIndent + MultilineListElementShift,
                    parent.LayoutUnits.Sum(x => x.WorkArea.Height),
                    parent.WorkArea.Width - lineIndent - MultilineListElementShift, 0),
                Margins = new Box(lineIndent + MultilineListElementShift, 0, 0, 0)
            };
        }

        /// <summary>
        /// Adds the line and grows the root by the line's height, starting from the root's
        /// FullHeight.
        /// </summary>
        private void AddUnitToParagraph(LayoutUnit unit, LayoutUnit paragraphUnit)
        {
            paragraphUnit.LayoutUnits.Add(unit);
            paragraphUnit.WorkArea = new LayoutEnvelope(paragraphUnit.WorkArea.Left, paragraphUnit.WorkArea.Top,
                paragraphUnit.WorkArea.Width, paragraphUnit.WorkArea.FullHeight + unit.WorkArea.Height);
        }

        /// <summary>
        /// Builds the paragraph root inside the context's area, offset by the item's margins and
        /// border widths. For example, a context left of 30, a left margin of 10 and a left border
        /// of 2 give a left of 42. The height starts at the negative of the vertical border width.
        /// </summary>
        private LayoutUnit CreateRootUnit(ContentItem layoutingItem)
        {
            var unit = new LayoutUnit();
#pragma warning disable CS0618 // Type or member is obsolete
            // The border's Left and Top widths are read with .Value, so they must be set.
            unit.WorkArea = new LayoutEnvelope(
                LayoutingContext.WorkArea.Left + layoutingItem.Margins.Left + layoutingItem.Border.Left.Width.Value,
                LayoutingContext.WorkArea.Top + layoutingItem.Margins.Top + layoutingItem.Border.Top.Width.Value,
                LayoutingContext.WorkArea.Width - layoutingItem.Margins.Horizontal - layoutingItem.Border.Horizontal,
                -(layoutingItem.Border.Vertical));
#pragma warning restore CS0618 // Type or member is obsolete
            unit.ContentItem = layoutingItem;
            unit.WorkArea.Margins =
                new Box(layoutingItem.Margins.Left + layoutingItem.Border.Left.Width.Value,
                        layoutingItem.Margins.Top + layoutingItem.Border.Top.Width.Value,
                        layoutingItem.Margins.Right + layoutingItem.Border.Right.Width.Value,
                        layoutingItem.Margins.Bottom + layoutingItem.Border.Bottom.Width.Value);
            return unit;
        }

        /// <summary>
        /// Hands off the lines built so far as a partial result and waits for the next context. If
        /// at least one line exists the result is PendingForNewContext, otherwise NotEnoughArea;
        /// the caller's root becomes null in both cases.
        /// </summary>
        private void GetNewContext(ref LayoutUnit paragraphUnit, Paragraph currentLayoutingItem)
        {
            var result = CreateResult(ref paragraphUnit, currentLayoutingItem, false);
            if (result.Snapshot.Unit != null && result.Snapshot.Unit.LayoutUnits.Any())
                result.PendingForNewContext();
            else
                result.NotEnoughArea();

            // Writing to the output pipe before reading the input pipe matters: the consumer of
            // the partial result is what supplies the next context.
            LayoutingContext.OutputPipe.Writer.Write(result);

            LayoutingContext = LayoutingContext.InputPipe.Reader.Read();
        }

        /// <summary>
        /// Checks that the context can hold at least the paragraph's vertical margins and borders;
        /// returns false only for a fixed context that was not obtained from the parent and comes
        /// from the document flow.
        /// </summary>
        private bool RequestNewContext(ref LayoutUnit paragraphUnit, Paragraph layoutingItem)
        {
            // A context exactly as tall as margins plus borders passes this check.
            if (LayoutingContext.WorkArea.Height < layoutingItem.Margins.Vertical + (float)layoutingItem.Border.Vertical)
            {
                if (!LayoutingContext.Fixed)
                {
                    GetNewContext(ref paragraphUnit, layoutingItem);
                }
                else
                {
                    // A fixed context that was handed over by the parent, or that does not come
                    // from the document flow, cannot be replaced, so the method throws.
                    if (LayoutingContext.IsNewContextFromParent || !LayoutingContext.IsContextGetFromDocumentFlowArea)
                    {
                        throw new InvalidOperationException();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Called when a line or an image does not fit. A non-fixed context is replaced with a new
        /// one, a new root marked Middle is built, and the pending line moves to the top. In a cell
        /// nothing changes and the line stays in the current context; any other fixed context
        /// throws.
        /// </summary>
        private void GetNextContextForUnit(ref LayoutUnit paragraphUnit, LayoutUnit currentUnit, Paragraph currentLayoutingItem, bool isFixed, bool isCell)
        {
            if (!isFixed)
            {
                GetNewContext(ref paragraphUnit, currentLayoutingItem);

                paragraphUnit = CreateRootUnit(currentLayoutingItem);
                LayoutingContext.ShrinkWorkArea(paragraphUnit.WorkArea.Margins.Top);
                paragraphUnit.ContentItemPart = ContentItemPart.Middle;

                // The pending line becomes the first line of the new root, so its top is reset to
                // 0 while its horizontal position and size are kept.
                currentUnit.WorkArea = new LayoutEnvelope(
                    currentUnit.WorkArea.Left,
                    0,
                    currentUnit.WorkArea.Width,
                    currentUnit.WorkArea.Height
                );
            }
            else if (isCell)
            {
            }
            else
                throw new Exception("Not enough height for the paragraph in the repeating area.");
        }

        /// <summary>
        /// Trailing whitespace is removed from the last text block before the line is sized; its
        /// width is then measured again with that block's font.
        /// </summary>
        private void SetupWidthOfLastBlock(LayoutUnit currentUnit)
        {
            var lastBlock = currentUnit.Blocks.LastOrDefault();

            if (lastBlock?.Content is string lastText)
            {
                //trimming Content if needed
                lastBlock.Content = lastText.TrimEnd();

                lastBlock.WorkArea = lastBlock.WorkArea
                    .FromWidth(_graphics.TextWidth(lastText, ((FormattedTextElement)lastBlock.Element).Font.Build(), _nativeDocument));
            }
        }

        /// <summary>
        /// Aligns blocks on a common baseline: any block with a smaller Baseline moves down by the
        /// difference, so baselines of 9 and 12 move the first block down by 3. Blocks that sit on
        /// the largest baseline and are not TextElement, such as images, then set a second
        /// fractional correction.
        /// </summary>
        private void SetupUnitBlocksPositionForBaseline(LayoutUnit currentUnit)
        {
            var maxBaseline = 0f;
            if (currentUnit.Blocks.Count > 0)
            {
                // Despite its name, maxHeight holds the largest baseline value among the blocks.
                var maxHeight = currentUnit.Blocks.Max(x => x.Baseline);
                foreach (var block in currentUnit.Blocks)
                {
                    if (block.Baseline < maxHeight)
                    {
                        block.WorkArea = block.WorkArea.Offset(0, maxHeight - block.Baseline);
                    }
                    else
                    {
                        if (!(block.Element is TextElement))
                        {
                            maxBaseline = Math.Max(maxBaseline, block.WorkArea.Bottom);
                        }
                    }
                }
            }
            // maxBaseline stays zero when only text blocks carry the largest baseline, so the
            // fractional correction applies only when such a non-text block exists.
            if (maxBaseline != 0)
            {
                // Every block is moved so that the fractional part of its bottom matches the
                // reference; a reference bottom of 20.4 and a block bottom of 15.1 move that block
                // down by 0.3.
                var maxHeight = maxBaseline - (float)Math.Truncate(maxBaseline);
                foreach (var block in currentUnit.Blocks)
                {
                    var blockHeight = block.WorkArea.Bottom - (float)Math.Truncate(block.WorkArea.Bottom);
                    block.WorkArea = block.WorkArea.Offset(0, maxHeight - blockHeight);
                }
            }
        }

        /// <summary>
        /// Closes the current line and starts the next one. The steps must run in order: alignment
        /// needs the final width, the fit check needs the final height, and the height can only be
        /// consumed after any context switch. Afterwards the caller's line and block refer to the
        /// new, empty unit.
        /// </summary>
        private void FinalizeUnit(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock, Paragraph currentLayoutingItem, bool isLast = false)
        {
            // Trimming the last block first keeps its trailing space out of the width used for
            // alignment.
            SetupWidthOfLastBlock(currentUnit);

            // The width is the sum of block widths only; block margins are not included here.
            currentUnit.WorkArea = currentUnit.WorkArea.FromWidth(currentUnit.Blocks.Sum(x => x.WorkArea.Width));

            if (currentUnit.Blocks.Count > 0)
            {
                currentUnit.WorkArea = currentUnit.WorkArea.FromHeight(currentUnit.Blocks.Max(x => x.WorkArea.FullHeight));
            }

            // Baseline alignment runs after the height is set, and the block offsets it adds do
            // not change the line height.
            SetupUnitBlocksPositionForBaseline(currentUnit);

            // isLast only affects justified paragraphs, whose final line keeps its natural
            // spacing.
            LayoutUnitHorizontalAlignment(currentUnit, paragraphUnit, currentLayoutingItem.HorizontalAlignment, currentLayoutingItem.JustifyAlignment, isLast, _isOutlineCaption);

            var bottomBorderHeight = 0f;
            // The bottom border adds height only when its width, stroke and color are all set and
            // neither stroke nor color is None.
            if (currentLayoutingItem.Border.Bottom.Width.HasValue &&
#pragma warning disable CS0618 // Type or member is obsolete
                currentLayoutingItem.Border.Bottom.Stroke.HasValue &&
                currentLayoutingItem.Border.Bottom.Stroke != Stroke.None &&
#pragma warning restore CS0618 // Type or member is obsolete
                currentLayoutingItem.Border.Bottom.Color.HasValue &&
                currentLayoutingItem.Border.Bottom.Color != Color.None)
            {
                bottomBorderHeight += currentLayoutingItem.Border.Bottom.Width.Value;
            }

            // For example, a context with 14 left, a line of 12 and a border of 3 need 15, so the
            // line moves to the next context.
            if (LayoutingContext.WorkArea.Height < currentUnit.WorkArea.Height + bottomBorderHeight)
            {
                GetNextContextForUnit(ref paragraphUnit, currentUnit, currentLayoutingItem, LayoutingContext.Fixed, LayoutingContext.IsCell);
            }

            // The height is consumed from LayoutingContext as it stands now, which is the new
            // context if a switch just happened.
            currentUnit = FinalizeComplete(currentUnit, paragraphUnit, LayoutingContext);

            currentBlock = CreateNewBlock(currentUnit);
        }

        /// <summary>
        /// Consumes the line's height from the given context, adds the line to the root, and
        /// returns the next empty line, which has no first-line indent.
        /// </summary>
        private LayoutUnit FinalizeComplete(LayoutUnit currentUnit, LayoutUnit paragraphUnit, LayoutingContext layoutingContext)
        {
            layoutingContext.ShrinkWorkArea(currentUnit.WorkArea.Height);
            AddUnitToParagraph(currentUnit, paragraphUnit);
            return CreateNewUnit(paragraphUnit);
        }

        /// <summary>
        /// Places an inline image into the current block by running the image layouter in a nested
        /// context built from that block. It returns null when the layouter asks for a new context,
        /// and throws for a zero or negative size or for a width beyond the context's full width.
        /// </summary>
        private LayoutUnitBlock BuildInlineImage(InlineImageElement inlineImage, LayoutUnitBlock currentBlock)
        {
            if (inlineImage.Height <= 0 || inlineImage.Width <= 0)
                throw new InvalidOperationException("The size of in-line image should be greater than zero.");

            // An image wider than the whole context could never fit on any line, so the layouter
            // throws here instead of wrapping.
            if (inlineImage.Width > LayoutingContext.WorkArea.FullWidth)
                throw new NotEnoughSpaceException("The inline image is larger than the available space on the page. " +
                                                  $"Width: {inlineImage.Width}, Height: {inlineImage.Height}");

            // The nested context is narrowed by the image's margins and is not fixed, so the image
            // layouter can report PendingForNewContext.
            var imageLayoutingContext = CreateInlineImageContext(currentBlock, inlineImage.Margins);

            var result = _imageLayouter.GetNextLayout(inlineImage, imageLayoutingContext);

            // Null tells ProcessParagraphElements to move to the next context and try once more.
            if (result.State == LayoutState.PendingForNewContext)
                return null;

            var imageUnit = result.Snapshot.Unit;

#pragma warning disable CS0618 // Type or member is obsolete
            // The block takes the size of the laid-out image, shifted by the left padding and by
            // the full vertical padding, and keeps the image's margins.
            currentBlock.WorkArea = new LayoutEnvelope(imageUnit.WorkArea.Left + inlineImage.Paddings.Left,
                                                        imageUnit.WorkArea.Top + inlineImage.Paddings.Vertical,
                                                        imageUnit.WorkArea.Width,
                                                        imageUnit.WorkArea.Height,
                                                        inlineImage.Margins);

            // The baseline sits under the whole image: its height plus any visible top and bottom
            // border widths plus the vertical paddings. For example, a height of 40, a top border
            // of 1 and paddings of 2 and 2 give 45.
            currentBlock.Baseline = imageUnit.WorkArea.Height +
                                                ((inlineImage.Border.Top.Stroke.HasValue && inlineImage.Border.Top.Stroke != Stroke.None && inlineImage.Border.Top.Color.HasValue && inlineImage.Border.Top.Color != Color.None && inlineImage.Border.Top.Width != 0) ? inlineImage.Border.Top.Width.Value : 0) +
                                                ((inlineImage.Border.Bottom.Stroke.HasValue && inlineImage.Border.Bottom.Stroke != Stroke.None && inlineImage.Border.Bottom.Color.HasValue && inlineImage.Border.Bottom.Color != Color.None && inlineImage.Border.Bottom.Width != 0) ? inlineImage.Border.Bottom.Width.Value : 0) +
                                                inlineImage.Paddings.Vertical;
#pragma warning restore CS0618 // Type or member is obsolete

            currentBlock.Element = inlineImage;
            return currentBlock;
        }

        /// <summary>
        /// The nested context covers the block's area and the remaining context height, both
        /// reduced by the image margins. With a block at left 100, 200 wide, and margins of 5 on
        /// each side, the image area starts at 105 and is 190 wide.
        /// </summary>
        private LayoutingContext CreateInlineImageContext(LayoutUnitBlock currentBlock, Box margins)
        {
            return new LayoutingContext
            {
                WorkArea = new LayoutEnvelope(
                    currentBlock.WorkArea.Left + margins.Left,
                    currentBlock.WorkArea.Top + margins.Top,
                    currentBlock.WorkArea.Width - margins.Horizontal,
                    LayoutingContext.WorkArea.Height - margins.Vertical, margins),
                Fixed = false,
                PageNumber = LayoutingContext.PageNumber,
                Parent = LayoutingContext
            };
        }

        /// <summary>
        /// Produces the marker text for a list item: a bullet character chosen by the Bullet
        /// setting, or the current number from the list service. A space is always appended, and a
        /// list type that is neither bulleted nor numbered gets an empty marker.
        /// </summary>
        private string GetContentForListTypeElement(Paragraph item)
        {
            var listTypeElementContent = "";

            // A bulleted list without a Bullet setting throws instead of falling back to a
            // default.
            if (item.List.ListType == ListType.Bulleted)
            {
                if (item.List.Bullet == null)
                {
                    throw new Exception("Styles are not defined for bulleted list.");
                }

                // Values of Bullet other than the two listed cases keep this default character.
                char bulletSimbol = '-';
                switch (item.List.Bullet)
                {
                    case ListBullet.Bullet:
                        bulletSimbol = (char) short.Parse("B7", NumberStyles.HexNumber);
                        break;
                    case ListBullet.Dash:
                        bulletSimbol = (char) short.Parse("2D", NumberStyles.HexNumber);
                        break;
                }
                listTypeElementContent = bulletSimbol + " ";
            }

            // For numbered lists, the list service formats the current number, hierarchically when
            // HierarchicNumeration is set.
            if (item.List.ListType == ListType.Numbered)
            {
                if (item.List.NumerationStyle == null)
                {
                    throw new Exception("Styles are not defined for numeric list.");
                }

                listTypeElementContent = _multilevelListService.GetCurrentElementNumber(item.List.HierarchicNumeration) + " ";
            }
            return listTypeElementContent;
        }

        /// <summary>
        /// Picks the marker font. The base is the font of the first formatted text element in the
        /// paragraph, or a default when there is none. Bullets use the Symbol font at that size and
        /// color with font-specific encoding; numbers keep the base font with an encoding chosen
        /// from the numeration style.
        /// </summary>
        private FontBuilder GetFontForListTypeElement(Paragraph item)
        {
            // This default is used only when the paragraph has no formatted text element.
            var elementFont = FontBuilder.New()
                    .With(FontNames.Symbol, 24)
                    .SetColor(Color.Black);

            foreach (var paragraphElement in item.Content)
            {
                if (paragraphElement is FormattedTextElement formattedTextElement)
                {
                    elementFont = formattedTextElement.Font;
                    break;
                }
            }
            var listTypeElementFont = FontBuilder.NoFont();
            if (item.List.ListType == ListType.Bulleted)
            {
                listTypeElementFont = FontBuilder.New()
                    .With(FontNames.Symbol, elementFont.Size)
                    .SetColor(elementFont.Color)
                    .SetEncodingName(EncodingNames.FontSpecific);
            }

            if (item.List.ListType == ListType.Numbered)
            {
                if (item.List.NumerationStyle == null)
                {
                    throw new Exception("Styles are not defined for numeric list.");
                }

                var numerationStyle = item.List.NumerationStyle.Value;
                string encodingName = null;
                // Only the Cyrillic styles set an encoding; the other styles leave it null.
                switch (numerationStyle)
                {
                    case NumerationStyle.Arabic:
                    case NumerationStyle.UpperRoman:
                    case NumerationStyle.LowerRoman:
                    case NumerationStyle.UpperLatin:
                    case NumerationStyle.LowerLatin:
                        break;
                    case NumerationStyle.UpperCyrillic:
                    case NumerationStyle.LowerCyrillic:
                        encodingName = EncodingNames.CP1251;
                        break;
                }
                listTypeElementFont = elementFont.SetEncodingName(encodingName);
            }
            return listTypeElementFont;
        }

        /// <summary>
        /// Builds the marker as an ordinary text element, so BuildTextElement lays it out like any
        /// other text.
        /// </summary>
        private TextElement GetListTypeElement(Paragraph item)
        {
            var listElementDataBuild = TextElementBuilder.WithContent(GetContentForListTypeElement(item));

            listElementDataBuild.SetFont(GetFontForListTypeElement(item));

            return BuilderUtils.Build<ParagraphElement>(listElementDataBuild) as TextElement;
        }

        /// <summary>
        /// Starts a list item line: indents the line by LevelLeftIndent times Level, lays out the
        /// marker as its first block, and sets MultilineListElementShift so that wrapped lines
        /// start after the marker. Returns the block that follows the marker.
        /// </summary>
        private LayoutUnitBlock CreateNewListTypeElementBlock(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock, Paragraph item)
        {
            // For example, an indent of 15 at level 2 shifts the line by 30 and narrows it by 30.
            var localLeftIndent = item.List.LevelLeftIndent * item.List.Level;
            currentUnit.WorkArea = currentUnit.WorkArea
                .FromWidth(currentUnit.WorkArea.Width - localLeftIndent)
                .FromLeft(currentUnit.WorkArea.Left + localLeftIndent)
                .FromLeftMargin(currentUnit.WorkArea.Margins.Left + localLeftIndent);
            currentBlock = CreateNewBlock(currentUnit);
            var count = 0;
            var tabulatedElementsWidth = 0f;
            // Both tab counters get the same zero local, so the marker never takes part in tab
            // groups.
            BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, item, GetListTypeElement(item), ref count, ref tabulatedElementsWidth, ref count);

            // Block positions are relative to the line, so the marker starts at 0 and the next
            // block starts at the marker's width.
            currentBlock.WorkArea = currentBlock.WorkArea.FromLeft(currentUnit.Blocks.First().WorkArea.Left + currentUnit.Blocks.First().WorkArea.Width);
            // The shift counts the level indent once more, because later lines receive no separate
            // list indent; with a marker 12 wide and an indent of 30, wrapped lines start at 42.
            MultilineListElementShift = currentUnit.Blocks.First().WorkArea.Left + currentUnit.Blocks.First().WorkArea.Width + localLeftIndent;
            return currentBlock;
        }

        /// <summary>
        /// Replaces each percent tab with an absolute one measured against the root width, so 50%
        /// of a 400-wide root becomes 200. The paragraph's Tabs list is changed in place, keeping
        /// each tab's leading and type.
        /// </summary>
        private void CalculateRelativeTabulations(LayoutUnit paragraphUnit, ref Paragraph currentLayoutingItem)
        {
            for (var i = 0; i < currentLayoutingItem.Tabs.Count; i++)
            {
                var tabulation = currentLayoutingItem.Tabs.ElementAt(i);
                if (tabulation.Position.Type == MeasurementUnit.Percent)
                    currentLayoutingItem.Tabs[i] = new Tabulation
                    {
                        Leading = currentLayoutingItem.Tabs[i].Leading,
                        Position = XUnit.FromPercent(tabulation.Position.Value, GetEndOfCurrentLine(paragraphUnit)),
                        Type = tabulation.Type
                    };
            }
        }

        /// <summary>
        /// Returns where the tab group should start: Left puts it at the stop, Right ends it at the
        /// stop, and Center centers it on the stop. For example, a Right stop at 300 with a group
        /// 80 wide starts at 220; any other type keeps the current end.
        /// </summary>
        private float GetStartOfText(float endOfPreviousText, Tabulation closestTabulation, float tabulatedElementsWidth)
        {
            var startPosition = endOfPreviousText;

            switch (closestTabulation.Type)
            {
                case TabulationType.Left:
                    startPosition = closestTabulation.Position;
                    break;
                case TabulationType.Right:
                    startPosition = closestTabulation.Position - tabulatedElementsWidth;
                    break;
                case TabulationType.Center:
                    startPosition = closestTabulation.Position - tabulatedElementsWidth / 2;
                    break;
            }
            return startPosition;
        }

        /// <summary>
        /// Adds a blank block of the given width and opens a new block after it; a zero or negative
        /// width adds nothing.
        /// </summary>
        private void InsertGapInPoints(float gapSize, LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock)
        {
            if (gapSize > 0)
            {
                currentBlock.WorkArea = new LayoutEnvelope(
                    currentBlock.WorkArea.Left, currentBlock.WorkArea.Top, gapSize, currentBlock.WorkArea.Height)
                { Margins = currentBlock.WorkArea.Margins };

                AddBlockToUnit(currentUnit, currentBlock);
                currentBlock = CreateNewBlock(currentUnit);
            }
        }

        /// <summary>
        /// Inserts the gap before a tab group. With an element number, the gap runs from the
        /// current end to where GetStartOfText puts the group, using that element's font. Without
        /// one, for a tab with no following text, it reaches the stop itself in the paragraph's
        /// font.
        /// </summary>
        private void InsertTabulation(ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock,
            Paragraph currentLayoutingItem, Tabulation closestTab, ref int count, ref float tabulatedElementsWidth, ref int allCountTabulatedElements, int? elementNumber = null)
        {
            var font = currentLayoutingItem.Font.Build();
            var endOfPreviousBlocks = GetEndOfPreviousBlocks(currentUnit);
            var lengthOfGap = 0f;
            // Only deferred tabs pass an element number; those are the ones whose alignment
            // depends on the width of the following text.
            if (elementNumber.HasValue)
            {
                var element = currentLayoutingItem.Content.ElementAt(elementNumber.Value) as FormattedTextElement;
                IReadOnlyList<string> lineNext;
                if (element != null)
                {
                    font = element.Font.Build();
                    lineNext = GetContent(element);
                }
                else
                {
                    // A following element that is not formatted text, such as an image, gets a
                    // fixed fallback font for the gap and no text to check.
                    font = FontBuilder.New().With(FontNames.Helvetica, 10).Build();
                    lineNext = new List<string>().AsReadOnly();
                }
                //превышает число, значит пропускаем табуляцию
                if (lineNext.Count > 0)
                {
                    // The room left on the line is measured from the current end to the root
                    // width.
                    var localAvailableWidth = (float)GetEndOfCurrentLine(paragraphUnit) - (float)GetEndOfPreviousBlocks(currentUnit);
                    var firstWord = lineNext.ElementAt(0);
                    var spaceIndex = firstWord.IndexOf(' ');
                    if (spaceIndex > 0)
                    {
                        firstWord = firstWord.Substring(0, spaceIndex);
                    }
                    // If the first word after a Left stop cannot fit in the rest of the line, no
                    // gap is inserted and the text follows directly.
                    if ((_graphics.TextWidth(firstWord, font, _nativeDocument) > localAvailableWidth) && (closestTab.Type == TabulationType.Left))
                        return;
                }
                // For a Right stop at 300, a current end of 100 and a group 80 wide, the gap is
                // 220 - 100 = 120.
                lengthOfGap = GetStartOfText(endOfPreviousBlocks, closestTab, tabulatedElementsWidth) - endOfPreviousBlocks;
            }
            else
            {
                // A tab with no following text reaches straight to the stop; a stop behind the
                // current end gives a negative length, which adds nothing.
                lengthOfGap = (float)closestTab.Position - endOfPreviousBlocks;
            }

            InsertTabulationInternal(lengthOfGap, font, closestTab.Leading, ref paragraphUnit, ref currentUnit, ref currentBlock,
                currentLayoutingItem, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements);
        }

        /// <summary>
        /// Fills a tab gap with spaces, so a leader drawn as underline or strikethrough covers it,
        /// and splits the part that spaces cannot fill evenly into blank blocks on each side. The
        /// spaces are built with isGap set, so the tab counters are left alone.
        /// </summary>
        private void InsertTabulationInternal(float lengthOfGap, Font font, TabulationLeading? leading,
            ref LayoutUnit paragraphUnit, ref LayoutUnit currentUnit, ref LayoutUnitBlock currentBlock,
            Paragraph currentLayoutingItem, ref int count, ref float tabulatedElementsWidth, ref int allCountTabulatedElements)
        {
            // A gap of zero or less, from a stop at or behind the current end, inserts nothing.
            if (lengthOfGap <= 0)
                return;
            var output = CalculateGapText(lengthOfGap, font);

            var gapLength = _graphics.TextWidth(output, font, _nativeDocument);
            var gapSize = (lengthOfGap - gapLength);
            // For example, a gap of 50 with spaces 3 wide holds 16 spaces, which are 48 wide,
            // leaving 1 point of blank block on each side.
            InsertGapInPoints(gapSize / 2, currentUnit, ref currentBlock);
            TextElementBuilder element = CreateElement(FontBuilder.FromFont(font), output);
            SetLeadingToElement(element, leading);

            BuildTextElement(ref paragraphUnit, ref currentUnit, ref currentBlock, currentLayoutingItem,
                 element.Build() as TextElement, ref count, ref tabulatedElementsWidth, ref allCountTabulatedElements, null, true);

            InsertGapInPoints(gapSize / 2, currentUnit, ref currentBlock);
        }

        /// <summary>
        /// Returns as many spaces as fit in the width, rounded down, so the text never overshoots.
        /// </summary>
        private string CalculateGapText(float availableWidth, Font font)
        {
            double spaceWidth = _graphics.TextWidth(" ", font, _nativeDocument);
            // For example, a width of 50 and a space width of 3 give 16 spaces.
            var numberOfSpaces = (int)Math.Floor(availableWidth / spaceWidth);
            return new string(' ', numberOfSpaces);
        }

        /// <summary>
        /// Turns the tab leading into text decoration: BottomLine gives a solid underline,
        /// DotBottom a dotted underline and DotCenter a dotted strikethrough, all in black. None or
        /// null leaves both strokes at None.
        /// </summary>
        private void SetLeadingToElement(TextElementBuilder element, TabulationLeading? leading)
        {
            Stroke underlineStroke = Stroke.None;
            Stroke strikethroughStroke = Stroke.None;
            if ((leading != TabulationLeading.None) && (leading != null))
                switch (leading)
                {
                    case TabulationLeading.BottomLine:
                        underlineStroke = Stroke.Solid;
                        break;
                    case TabulationLeading.DotBottom:
                        underlineStroke = Stroke.Dotted;
                        break;
                    case TabulationLeading.DotCenter:
                        strikethroughStroke = Stroke.Dotted;
                        break;
                }

            element.SetUnderline(underlineStroke, Color.Black)
                .SetStrikethrough(strikethroughStroke, Color.Black);
        }

        /// <summary>
        /// Reports whether a tab symbol has no text to align, that is, whether it is the last
        /// element or is followed directly by another tab. A bad index, or an element that is not a
        /// tab, throws.
        /// </summary>
        private bool IsEmptyTabulation(int currentElementNumber, Paragraph currentLayoutingItem)
        {
            if ((currentElementNumber < 0) || (currentElementNumber >= currentLayoutingItem.Content.Count))
                throw new ArgumentOutOfRangeException(nameof(currentElementNumber));
            var currentElement = currentLayoutingItem.Content.ElementAt(currentElementNumber);
            if (!(currentElement is TabSymbolElement))
                throw new ArgumentException("The element at the index specified must be a tabulation element.", nameof(currentElementNumber));
            if (currentElementNumber + 1 == currentLayoutingItem.Content.Count)
                return true;
            var nextElement = currentLayoutingItem.Content.ElementAt(currentElementNumber + 1);
            if (nextElement is TabSymbolElement)
                return true;
            return false;
        }

        /// <summary>
        /// Fills the three tab budgets for the group starting at currentElementNumber. The counts
        /// run up to the next tab symbol, and the drawn count and width follow the stop's type.
        /// Left sums the whole group, while Center and Right stop adding once the available space
        /// is used, clipping the last element to fit.
        /// </summary>
        private void CalculateTabulatedElementsWidthAndCount(LayoutUnit paragraphUnit, LayoutUnit currentUnit,
            Paragraph currentLayoutingItem, int? currentElementNumber, TabulationType? previousTabulationType,
            ref int count, ref float tabulatedElementsWidth, ref int allCountTabulatedElements)
        {
            count = 0;
            tabulatedElementsWidth = 0f;
            allCountTabulatedElements = 0;
            // allCountTabulatedElements counts every element up to the next tab symbol, images
            // included.
            for (var l = currentElementNumber.GetValueOrDefault(); l < currentLayoutingItem.Content.Count; l++)
            {
                if (currentLayoutingItem.Content.ElementAt(l) is TabSymbolElement)
                    break;
                allCountTabulatedElements++;
            }
            // The stop is found exactly as in TabulationPrepare, which calls this only after that
            // same lookup found a stop, so closestTabulation is not null here.
            var isRight = !previousTabulationType.HasValue || previousTabulationType != TabulationType.Right;
            var closestTabulation = GetNextTabulation(GetEndOfPreviousBlocks(currentUnit), currentLayoutingItem, isRight);
            // The next stop strictly beyond this one limits how wide a centered group can be.
            var nextTabulation = GetNextTabulation(closestTabulation.Position, currentLayoutingItem);
            var endOfPreviousBlocks = GetEndOfPreviousBlocks(currentUnit);
            // Left groups are never clipped here; each text element adds the width of its first
            // line and each image adds its own width.
            if (closestTabulation.Type == TabulationType.Left)
            {
                for (var i = currentElementNumber.GetValueOrDefault(); i < currentLayoutingItem.Content.Count; i++)
                {
                    var element = currentLayoutingItem.Content[i];
                    if (element is TabSymbolElement)
                        break;
                    if (element is FormattedTextElement textElement)
                    {
                        var lines = GetContent(textElement);
                        // An element with no lines, such as a page number on a page within its
                        // offset, adds no width.
                        var result = lines.Count > 0 ? lines.ElementAt(0) : string.Empty;
                        var localWidth = _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                        tabulatedElementsWidth += localWidth;
                        count++;
                    }
                    else if (element is InlineImageElement inImageElement)
                    {
                        tabulatedElementsWidth += inImageElement.Width;
                        count++;
                    }
                }
            }

            // For Center, the group may use twice the smaller of the room before the stop and the
            // room after it, up to the next stop or the line end.
            if (closestTabulation.Type == TabulationType.Center)
            {
                var availableSpace = paragraphUnit.WorkArea.Width - (float)closestTabulation.Position;
                var nextTabPosition = nextTabulation != null ? (float)nextTabulation.Position - (float)closestTabulation.Position : availableSpace;
                var availableSpaceToTab = Math.Min(nextTabPosition, availableSpace);
                // For example, a stop at 200 with the current end at 150 and the next stop at 300
                // gives min(50, 100) * 2 = 100.
                var availableCenterWidth = Math.Min((float)closestTabulation.Position - endOfPreviousBlocks, availableSpaceToTab) * 2;
                // With no room around the stop, the count stays at zero, so every element of the
                // group is dropped.
                if (availableCenterWidth <= 0) return;
                for (var i = currentElementNumber.GetValueOrDefault(); i < currentLayoutingItem.Content.Count; i++)
                {
                    var element = currentLayoutingItem.Content[i];
                    if (element is TabSymbolElement)
                        break;
                    if (element is FormattedTextElement textElement)
                    {
                        var shouldCut = false;
                        // An element placed right before another tab closes the group, and the
                        // scan stops after adding it.
                        if ((i + 1 < currentLayoutingItem.Content.Count) && (currentLayoutingItem.Content[i + 1] is TabSymbolElement))
                        {
                            shouldCut = true;
                        }
                        var result = GetContent(textElement).FirstOrDefault() ?? string.Empty;
                        var localWidth = _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                        var tempNewWidth = availableCenterWidth - tabulatedElementsWidth;
                        // The element that overflows is clipped until it is within 1 point of the
                        // remaining room, and it ends the group; if nothing of it remains, it is
                        // not counted.
                        if (localWidth >= tempNewWidth)
                        {
                            var currLocalWidth = _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                            while ((currLocalWidth - tempNewWidth) > 1f)
                            {
                                result = result.Substring(0, Math.Max(result.Length - 1, 0));
                                currLocalWidth = _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                            }

                            if (result.Length <= 0) break;

                            tabulatedElementsWidth += _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                            count++;
                            break;
                        }
                        else if (shouldCut)
                        {
                            tabulatedElementsWidth += localWidth;
                            count++;
                            break;
                        }
                        else
                        {
                            tabulatedElementsWidth += localWidth;
                            count++;
                        }
                    }
                    else if (element is InlineImageElement inImageElement)
                    {
                        tabulatedElementsWidth += inImageElement.Width;
                        count++;
                    }
                }
            }

            // For Right, the room for each element is the smaller of the distance to the stop and
            // the distance to the line end, measured after the width already counted.
            if (closestTabulation.Type == TabulationType.Right)
            {
                for (var i = currentElementNumber.GetValueOrDefault(); i < currentLayoutingItem.Content.Count; i++)
                {
                    var element = currentLayoutingItem.Content[i];
                    if (element is TabSymbolElement)
                        break;
                    if (element is FormattedTextElement textElement)
                    {
                        var shouldCut = false;
                        if ((i + 1 < currentLayoutingItem.Content.Count) && (currentLayoutingItem.Content[i + 1] is TabSymbolElement))
                        {
                            shouldCut = true;
                        }
                        var result = GetContent(textElement).FirstOrDefault() ?? string.Empty;
                        var localWidth = _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                        // For example, a stop at 300, a current end of 100, nothing counted yet
                        // and a line end of 400 leave min(200, 300) = 200.
                        var usedSpace = (float)GetEndOfPreviousBlocks(currentUnit) + tabulatedElementsWidth;
                        var availableSpaceToTab = (float)closestTabulation.Position - usedSpace;
                        var availableSpace = (float)GetEndOfCurrentLine(paragraphUnit) - usedSpace;
                        var tempNewWidth = Math.Min(availableSpaceToTab, availableSpace);

                        // Once the group exactly fills the room, the remaining elements are left
                        // uncounted and are therefore dropped.
                        if (tempNewWidth == 0)
                            break;

                        if (localWidth >= tempNewWidth)
                        {
                            while (_graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument) > tempNewWidth)
                            {
                                result = result.Substring(0, result.Length - 1);
                            }

                            if (result.Length <= 0) break;

                            tabulatedElementsWidth += _graphics.TextWidth(result, textElement.Font.Build(), _nativeDocument);
                            count++;
                            return;
                        }
                        else if (shouldCut)
                        {
                            tabulatedElementsWidth += localWidth;
                            count++;
                            return;
                        }
                        else
                        {
                            tabulatedElementsWidth += localWidth;
                            count++;
                        }
                    }
                    else
                    if (element is InlineImageElement inImageElement)
                    {
                        tabulatedElementsWidth += inImageElement.Width;
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the current end of the line, relative to the root: the line's left margin plus
        /// the widths of its blocks. With a margin of 20 and blocks of 50 and 30, the end is at
        /// 100.
        /// </summary>
        private XUnit GetEndOfPreviousBlocks(LayoutUnit currentUnit)
        {
            return currentUnit.WorkArea.Margins.Left + currentUnit.Blocks.Sum(x => x.WorkArea.Width);
        }

        /// <summary>
        /// Returns the stop with the smallest position at or after the given position (including)
        /// or strictly after it; on a tie, the first in the list wins. Returns null when no stop
        /// qualifies.
        /// </summary>
        private Tabulation GetNextTabulation(XUnit position, Paragraph currentLayoutingItem, bool including = false)
        {
            Tabulation closestTab = null;
            Tabulation[] nextTabs;

            // The including form lets a stop exactly at the current end be chosen; the strict form
            // is used for tabs with no following text and for finding the next stop beyond a
            // center stop.
            if (including)
                nextTabs = currentLayoutingItem.Tabs.Where(t => t.Position >= position).ToArray();
            else
                nextTabs = currentLayoutingItem.Tabs.Where(t => t.Position > position).ToArray();

            if (nextTabs.Any())
            {
                var nextTabPosition = nextTabs.Min(t => t.Position);
                closestTab = nextTabs.First(t => t.Position == nextTabPosition);
                return closestTab;
            }
            else return closestTab;
        }

        /// <summary>
        /// For text inside a tab group, characters are removed from the end until the line is
        /// within 1 point of the remaining group width; text outside a group is left unchanged.
        /// </summary>
        private void CutLineIfNeededForTabulation(ref string line, bool isTabulated, in Font font, float tabulatedElementsWidth)
        {
            if (!isTabulated) return;

            var tempLocalWidth = _graphics.TextWidth(line, font, _nativeDocument);

            while (tempLocalWidth - tabulatedElementsWidth > 1f)
            {
                line = line.Substring(0, line.Length - 1);
                tempLocalWidth = _graphics.TextWidth(line, font, _nativeDocument);
            }
        }

    }
}
