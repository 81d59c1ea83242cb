/*
 * Lays out an empty content item as a single simple unit that spans the full width of the current
 * work area but has zero height. The unit is then handed to the shared adjustment step.
 */
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Layouting
{
    internal class EmptyLayouter : BaseLayouter<EmptyItem>
    {
        public override LayoutResult GetNextLayout(object emptyItem, LayoutingContext layoutingContext)
        {
            LayoutingItem = ToItemType(emptyItem);
            // The nested initializer sets properties on the Snapshot object that the LayoutResult
            // constructor already created. The work area is cloned so the unit keeps its own copy.
            LayoutResult result = new LayoutResult(LayoutingItem)
            {
                Snapshot =
                {
                    Context = layoutingContext,
                    Unit = new LayoutUnit
                    {
                        ContentItem = LayoutingItem,
                        WorkArea = layoutingContext.WorkArea.Clone(),
                        Size = new Models.Shared.XSize(layoutingContext.WorkArea.Width, 0),
                        IsSimple = true
                    }
                }
            };

            LayouterUtils.AdjustLayoutResult(layoutingContext, result.Snapshot.Unit, result, false);

            // Unit is read again after adjustment and linked back to its snapshot only if it is
            // still set.
            if (result.Snapshot.Unit != null)
            {
                result.Snapshot.Unit.Snapshot = result.Snapshot;
            }

            return result;
        }
    }
}
