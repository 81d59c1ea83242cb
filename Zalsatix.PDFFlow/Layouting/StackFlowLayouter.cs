/*
 * Lays out a stack flow by sizing it, building a layout unit and result for it, then placing each
 * not-yet-rendered Paragraph or Image content item inside that unit through the injected
 * layouters. GetNextLayout runs these steps in a fixed order. SetStackflowSize writes the Width
 * and Height fields, and GetStackFlowLayoutUnit reads them, so sizing must come first. Placement
 * moves one child LayoutingContext after each item: horizontally it wraps to a new row, and
 * vertically it moves to a new column when height runs out. Placed items are marked Rendered, so a
 * later call on the same stack flow resumes with the remaining ones.
 */
using System;
using System.Linq;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Layouting
{
    internal class StackFlowLayouter : BaseLayouter<StackFlow>
    {
        private readonly ILayouter<Paragraph> _paragraphLayouter;
        private readonly ILayouter<Image> _imageLayouter;
        /// <summary>
        /// Resolved size of the stack flow most recently passed to SetStackflowSize; the values
        /// persist on the instance between calls.
        /// </summary>
        internal XUnit Width = 0;
        internal XUnit Height = 0;

        public StackFlowLayouter(ILayouter<Paragraph> paragraphLayouter, ILayouter<Image> imageLayouter)
        {
            _paragraphLayouter = paragraphLayouter;
            _imageLayouter = imageLayouter;
        }

        public override LayoutResult GetNextLayout(object stackFlowObj, LayoutingContext layoutingContext)
        {
            var stackFlow = ToItemType(stackFlowObj);
            Precondition.NotNull(layoutingContext, nameof(layoutingContext), "A StackFlow composition error: the LayoutingContext object does not exist.");
            // From here on the builder's result, which carries the resolved size, is used instead
            // of the passed object.
            stackFlow = SetStackflowSize(stackFlow, layoutingContext);
            var layoutUnit = GetStackFlowLayoutUnit(stackFlow, layoutingContext);
            var layoutResult = BuildLayoutResult(layoutingContext, layoutUnit, stackFlow);
            ProcessStackFlowContent(layoutResult, layoutingContext);
            return layoutResult;
        }

        internal StackFlow SetStackflowSize(StackFlow stackFlow, LayoutingContext layoutingContext)
        {
            // A zero dimension means fill the work area; for example, Height 0 with a work-area
            // height of 500 gives 500.
            Height = stackFlow.Height == 0 
                ? layoutingContext.WorkArea.Height 
                : stackFlow.Height;
            Width = stackFlow.Width == 0 
                ? layoutingContext.WorkArea.Width 
                : stackFlow.Width;

            return (StackFlow)StackFlowBuilder.FromStackFlow(stackFlow).SetSize(Width, Height).Build();
        }
        
        internal LayoutResult BuildLayoutResult(LayoutingContext layoutingContext, LayoutUnit unit, 
            StackFlow stackFlow)
        {
            Precondition.NotNull(layoutingContext, nameof(layoutingContext));
            Precondition.NotNull(unit, nameof(unit));
            var layout = new LayoutResult(stackFlow)
            {
                Snapshot =
                {
                    Context = layoutingContext,
                    Unit = unit
                }
            };
            // The unit and the result share one snapshot, so ProcessStackFlowContent can reach the
            // unit and item from the result alone.
            unit.Snapshot = layout.Snapshot;
            return layout;
        }

        internal LayoutUnit GetStackFlowLayoutUnit(StackFlow stackFlow, LayoutingContext layoutingContext)
        {
            Precondition.NotNull(stackFlow, nameof(stackFlow));
            
            // The unit sits at the work area's left and top with the size resolved by
            // SetStackflowSize.
            return new LayoutUnit
            {
                WorkArea = new LayoutEnvelope(layoutingContext.WorkArea.Left, layoutingContext.WorkArea.Top, Width, Height),
                Size = new XSize(Width, Height)
            };
        }

        internal LayoutingContext GetLayoutingContext(StackFlow item, LayoutUnit stackflowUnit, LayoutingContext layoutingContext)
        {
            // The child work area starts inside the stack by its left and top spacing, keeps the
            // stack's width and takes the whole page height rather than the stack's height.
            return new LayoutingContext
            {
                WorkArea = new LayoutEnvelope(stackflowUnit.WorkArea.Left + item.Spacing.Left, 
                    stackflowUnit.WorkArea.Top + item.Spacing.Top, 
                    stackflowUnit.WorkArea.Width, 
                    layoutingContext.Page.Height),
                Fixed = true,
                AutoOffset = false,
                PageNumber = layoutingContext.PageNumber,
                Parent = layoutingContext
            };
        }

        internal LayoutResult GetContentItemNextLayout(object contentItem, LayoutingContext contentContext)
        {
            LayoutResult nextLayout;
            switch (contentItem)
            {
                case Paragraph paragraph:
                    nextLayout = _paragraphLayouter.GetNextLayout(paragraph, contentContext);
                    break;
                case Image image:
                    // The top is restored after the image layouter runs, so the image layouter's
                    // move of the work area does not change where the next item starts.
                    var top = contentContext.WorkArea.Top;
                    nextLayout = _imageLayouter.GetNextLayout(image, contentContext);
                    var workArea = contentContext.WorkArea;
                    contentContext.WorkArea = new LayoutEnvelope(workArea.Left, top, workArea.Width, workArea.Height);
                    break;
                default:
                    // Any content other than Paragraph or Image ends layout with an
                    // ArgumentException.
                    throw new ArgumentException("StackFlow can contain Paragraph or Image objects only.",
                        nameof(contentItem));
            }
            return nextLayout;
        }
        
        internal LayoutUnit CalcPositionOfLayoutUnit(LayoutUnit contentUnit, LayoutUnit stackflowUnit,
            StackFlow item, LayoutingContext contentContext)
        {
            // The content unit takes the width of its widest block and is aligned to the context's
            // current left edge.
            contentUnit.WorkArea = contentUnit.WorkArea
                .FromWidth(contentUnit.Blocks.Max(x => x.WorkArea.Width))
                .FromLeft(contentContext.WorkArea.Left);

            // Wrap check, for example with stack width 300, context left 250, content width 80 and
            // spacing 10: 250 + 80 + 10 = 340 > 300, so the item wraps.
            if (stackflowUnit.WorkArea.Width < 
                contentContext.WorkArea.Left + contentUnit.WorkArea.Width + item.Spacing.Left)
            {
                // Horizontal flows start a new row below this item, back at the stack's left plus
                // spacing; in both orientations the unit is then realigned to the context
                // position.
                if (item.Orientation == StackFlowOrientation.Horizontal)
                {
                    contentContext.WorkArea = contentContext.WorkArea
                        .Offset(0, contentUnit.WorkArea.Height + item.Spacing.Top)
                        .FromLeft(stackflowUnit.WorkArea.Left + item.Spacing.Left);
                }
                contentUnit.WorkArea = contentUnit.WorkArea
                    .FromLeft(contentContext.WorkArea.Left)
                    .FromTop(contentContext.WorkArea.Top);
            }
            return contentUnit;
        }

        internal LayoutingContext RecalcContentContextWorkingArea(LayoutingContext contentContext, 
            LayoutUnit stackflowUnit, StackFlow item, LayoutUnit contentUnit)
        {
            // Horizontal flows advance right by the item width plus left spacing.
            if (item.Orientation == StackFlowOrientation.Horizontal)
            {
                contentContext.WorkArea = contentContext.WorkArea
                    .Offset(contentUnit.WorkArea.Width + item.Spacing.Left, 0);
            }
            else
            {
                contentContext.WorkArea = contentContext.WorkArea
                    .Offset(0, contentUnit.WorkArea.Height + item.Spacing.Top);
                // The current item's height stands in for the next one's; if it would not fit
                // below, a new column starts at the top, provided the next column is within the
                // stack's width.
                if (contentContext.WorkArea.Top + contentUnit.WorkArea.Height + item.Spacing.Top >
                    stackflowUnit.WorkArea.Height)
                {
                    if (contentContext.WorkArea.Left + contentUnit.WorkArea.Width + item.Spacing.Left <=
                        stackflowUnit.WorkArea.Width)
                    {
                        contentContext.WorkArea = contentContext.WorkArea
                            .Offset(contentUnit.WorkArea.Width + item.Spacing.Left, 0)
                            .FromTop(stackflowUnit.WorkArea.Top + item.Spacing.Top);
                    }
                }
            }
            return contentContext;
        }

        internal void ProcessStackFlowContent(LayoutResult stackFlowNextLayout, LayoutingContext parentContext)
        {
            var unit = stackFlowNextLayout.Snapshot.Unit;
            var item = (StackFlow) stackFlowNextLayout.Snapshot.Item;
            var contentContext = GetLayoutingContext(item, unit, parentContext);

            // Any item whose own layouter reports NotEnoughArea raises InvalidOperationException
            // on its first occurrence.
            var nonFittingCount = 0;
            foreach (var c in item.Content.Where(i => i.State != ContentItemRenderingState.Rendered))
            {
                var nextLayout = GetContentItemNextLayout(c, contentContext);
                if (nextLayout.State == LayoutState.NotEnoughArea)
                {
                    if (nonFittingCount++ == 0)
                    {
                        throw new InvalidOperationException("The StackFlow content item is greater than the work area.");
                    }
                }

                var contentUnit = CalcPositionOfLayoutUnit(nextLayout.Snapshot.Unit, 
                    unit, item, contentContext);
                
                // A unit falling outside the stack's work area stops processing. The result is
                // marked NotEnoughArea, and this item stays unrendered for the next call, while
                // earlier items keep their Rendered state.
                if (!unit.WorkArea.Contains(contentUnit.WorkArea.ToEnvelope()))
                {
                    stackFlowNextLayout.NotEnoughArea();
                    return;
                }
                contentUnit.ContentItem = c;
                stackFlowNextLayout.Snapshot.Unit.LayoutUnits.Add(contentUnit);

                
                contentContext = RecalcContentContextWorkingArea(contentContext, unit, item, contentUnit);

                // The item is marked only after its unit has been added, so an early return leaves
                // it pending.
                c.State = ContentItemRenderingState.Rendered;
            }
            // Reached only when every remaining item has been placed.
            stackFlowNextLayout.Complete();
        }
    }
}
