/*
 * Field text element for a footnote. It holds the footnote's number, the numeration style to
 * render it with, and the paragraph that forms its body, all fixed at construction.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class FootNote : FieldTextElement
    {
        public FootNote(FormattedTextElementFormatting formatting, NumerationStyle numerationStyle,
            Paragraph content, int number) : base(formatting)
        {
            NumerationStyle = numerationStyle;
            Content = content;
            Number = number;
        }

        public NumerationStyle NumerationStyle { get; }
        public Paragraph Content { get; }
        public int Number { get; }
    }
}
