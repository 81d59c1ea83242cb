/*
 * ParagraphStyleSet groups the StyleBuilder styles a paragraph uses for dates, URLs, outlines,
 * text elements, page numbers and inline images.
 */
using Zalsatix.PDFFlow.Builder;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal sealed class ParagraphStyleSet
    {
        public StyleBuilder DateStyle { get; set; }
        public StyleBuilder UrlStyle { get; set; }
        public StyleBuilder OutlineStyle { get; set; }
        public StyleBuilder TextElementStyle { get; set; }
        public StyleBuilder PageNumberStyle { get; set; }
        public StyleBuilder InlineImageStyle { get; set; }
    }
}
