using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Rendering
{
    /// <summary>
    /// Base of the renderers: holds the native document and takes the item from the snapshot
    /// before a derived renderer draws it.
    /// </summary>
    internal abstract class RendererBase<T> : IRenderer<T> where T : class, IContentItem
    {
        protected RendererBase(INativeDocument nativeDocument)
        {
            NativeDocument = nativeDocument;
        }

        protected INativeDocument NativeDocument { get; }

        public T Item { get; set; }

        public virtual void Render(LayoutSnapshot snapshot)
        {
            Item = (T)snapshot.Item;
        }
    }
}
