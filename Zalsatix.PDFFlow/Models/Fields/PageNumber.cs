/*
 * Field text element for a page-number field with custom text and an offset. The offset is
 * nullable, so "no offset" stays distinct from zero.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class PageNumber : FieldTextElement
    {
        public uint? Offset { get; }
        public string CustomText { get; }

        public PageNumber(FormattedTextElementFormatting formatting, string customText, uint? offset)
            : base(formatting)
        {
            CustomText = customText;
            Offset = offset;
        }
    }
}
