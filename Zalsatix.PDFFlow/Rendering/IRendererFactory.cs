/*
 * Returns the renderer to use for a given content item.
 */
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Rendering
{
    internal interface IRendererFactory
    {
        IRenderer GetRenderer(IContentItem contentItem);
    }
}
