/*
 * Renderer contract that draws content from a LayoutSnapshot, a layouting data type.
 */
using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Infrastructure.Rendering
{
    internal interface IRenderer
    {
        void Render(LayoutSnapshot snapshot);
    }
}
