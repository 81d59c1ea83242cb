/*
 * Field text element for a page-count field, holding optional custom text and a number length,
 * both fixed at construction.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class PageCount : FieldTextElement
    {
        public PageCount(FormattedTextElementFormatting formatting, string customText, int lengthOfNumber)
            : base(formatting)
        {
            CustomText = customText;
            LengthOfNumber = lengthOfNumber;
        }

        public string CustomText { get; }
        public int LengthOfNumber { get; }
    }
}
