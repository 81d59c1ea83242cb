/*
 * Typed renderer that adds a settable item to the untyped Render method.
 */
namespace Zalsatix.PDFFlow.Infrastructure.Rendering
{
    internal interface IRenderer<TItem> : IRenderer
    {
        TItem Item { get; set; }
    }
}
