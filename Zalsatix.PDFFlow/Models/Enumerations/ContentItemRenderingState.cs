/*
 * Rendering outcome of a content item. NotRendered is the default zero value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    internal enum ContentItemRenderingState
    {
        NotRendered,
        Rendered,
        RenderFailed
    }
}
