/*
 * Renders a stack of mixed content by passing each child layout's own snapshot to the paragraph or
 * image renderer injected for that child.
 */
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class StackFlowRenderer : RendererBase<StackFlow>
    {
        private readonly IRenderer<Paragraph> _paragraphRenderer;
        private readonly IRenderer<Image> _imageRenderer;

        public StackFlowRenderer(INativeDocument nativeDocument, IRenderer<Paragraph> paragraphRenderer, IRenderer<Image> imageRenderer) : base(nativeDocument)
        {
            _paragraphRenderer = paragraphRenderer;
            _imageRenderer = imageRenderer;
        }

        public override void Render(LayoutSnapshot snapshot)
        {
            base.Render(snapshot);

            foreach (var layout in snapshot.Unit.LayoutUnits)
            {
                // Dispatch is by the child's content type. Any other content type is skipped
                // without drawing, and children are drawn in layout order.
                switch (layout.ContentItem)
                {
                    case Paragraph _:
                        _paragraphRenderer.Render(layout.Snapshot);
                        break;
                    case Image _:
                        _imageRenderer.Render(layout.Snapshot);
                        break;
                }
            }
        }
    }
}
