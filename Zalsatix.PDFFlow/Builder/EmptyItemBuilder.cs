/*
 * Build returns EmptyItem.New() on every call and holds no state.
 */
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Builder
{
    internal sealed class EmptyItemBuilder
    {
        internal IContentItem Build() => EmptyItem.New();
    }
}
