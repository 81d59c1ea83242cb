/*
 * Field text element for a link, holding the target value and the text to display, both fixed at
 * construction.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class Url : FieldTextElement
    {
        public Url(FormattedTextElementFormatting formatting, string value, string displayText) : base(formatting)
        {
            Value = value;
            DisplayText = displayText;
        }

        public string Value { get; }
        public string DisplayText { get; }
    }
}
