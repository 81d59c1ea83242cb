/*
 * Field text element carrying an annotation's author, content, date, initials and name, all fixed
 * at construction. The date is kept as a plain string, so no parsing or format check happens here.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class Annotation : FieldTextElement
    {
        public Annotation(FormattedTextElementFormatting formatting, string author, string content,
            string date, string initials, string name) : base(formatting)
        {
            Author = author;
            Content = content;
            Date = date;
            Initials = initials;
            Name = name;
        }

        public string Author { get; }
        public string Content { get; }
        public string Date { get; }
        public string Initials { get; }
        public string Name { get; }
    }
}
