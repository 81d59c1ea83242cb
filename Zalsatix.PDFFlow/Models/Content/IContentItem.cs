/*
 * Read-only layout properties shared by content items, plus a rendering state. The interface also
 * extends IValidate.
 */
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal interface IContentItem : IValidate
    {
        bool KeepWithNext { get; }
        Color BackgroundColor { get; }
        Box Margins { get; }
        Box Paddings { get; }
        Border Border { get; }
        PageBreak PageBreak { get; }
        HorizontalAlignment HorizontalAlignment { get; }
        /// <summary>
        /// The only settable member, so rendering can record NotRendered, Rendered or RenderFailed.
        /// </summary>
        ContentItemRenderingState State { get; set; }
    }
}
