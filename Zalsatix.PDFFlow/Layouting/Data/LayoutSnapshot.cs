using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// What a renderer needs for one layout step: the item, its unit and the context it was laid
    /// out in.
    /// </summary>
    internal class LayoutSnapshot
    {
        public LayoutSnapshot(IContentItem item)
        {
            Item = item;
        }

        public IContentItem Item { get; }

        public LayoutingContext Context { get; set; }

        public LayoutUnit Unit { get; set; }
    }
}
