using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Base of everything inside a paragraph: text runs, fields, tab symbols, inline images and
    /// outline entries.
    /// </summary>
    internal abstract class ParagraphElement : ContentItem
    {
        protected ParagraphElement()
        {
        }

        protected ParagraphElement(Box margins, HorizontalAlignment horizontalAlignment, PageBreak pageBreak,
            bool keepWithNext, Border border, Color backgroundColor)
            : base(margins, horizontalAlignment, pageBreak, keepWithNext, border, backgroundColor)
        {
        }
    }
}
