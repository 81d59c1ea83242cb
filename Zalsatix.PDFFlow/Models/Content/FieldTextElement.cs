using Zalsatix.PDFFlow.Formatting;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Text produced at layout time: page number and count, date, URL, footnote, annotation,
    /// outline.
    /// </summary>
    internal abstract class FieldTextElement : FormattedTextElement
    {
        protected FieldTextElement(FormattedTextElementFormatting formatting) : base(formatting)
        {
        }
    }
}
