/*
 * Typed layouter that also exposes the item it is laying out.
 */
using Zalsatix.PDFFlow.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Infrastructure.Layouting
{
    internal interface ILayouter<T> : ILayouter
    {
        T LayoutingItem { get; }
    }
}
