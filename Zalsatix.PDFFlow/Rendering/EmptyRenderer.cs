/*
 * Renders an EmptyItem by doing nothing beyond the base RendererBase.Render call, so it adds no
 * drawing of its own for the snapshot.
 */
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class EmptyRenderer : RendererBase<EmptyItem>
    {
        public EmptyRenderer(INativeDocument nativeDocument)
            : base(nativeDocument)
        {
        }

        public override void Render(LayoutSnapshot snapshot)
        {
            base.Render(snapshot);
        }
    }
}
