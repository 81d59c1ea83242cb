/*
 * Turns an annotation's author, content, date, initials and name into a paragraph element. Build
 * picks the first style builder it finds: this builder's own style, then its paragraph builder's
 * style, then the style sheet default. It combines that style with this builder's Formatting. The
 * constructor is private, so instances come only from New or FromAnnotation.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
    internal sealed class AnnotationBuilder : FieldTextElementBuilder
    {
        public string Author { get; }
        public string Content { get; }
        public string Date { get; }
        public string Initials { get; }
        public string Name { get; }

        private AnnotationBuilder(string author, string content, string date, string initials, string name)
        {
            Author = author;
            Content = content;
            Date = date;
            Initials = initials;
            Name = name;
        }

        /// <summary>
        /// The result is typed as the formatting base builder, so callers only see the shared
        /// formatting API and not the annotation fields.
        /// </summary>
        public static FormattedTextElementBuilder New(string author, string content, string date, string initials, string name) => new AnnotationBuilder(author, content, date, initials, name);

        internal static AnnotationBuilder FromAnnotation(Annotation annotation) => new AnnotationBuilder(annotation.Author, annotation.Content, annotation.Date, annotation.Initials, annotation.Name);

        /// <summary>
        /// Each style candidate is built with fetchDefaults set, and the first non-null result wins
        /// before the user-set Formatting is combined with it.
        /// </summary>
        internal ParagraphElement Build() => new Models.Fields.Annotation(StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues<FormattedTextElementFormatting>((StyleBuilder?.BuildForParagraph(fetchDefaults: true) ?? ParagraphBuilder?.StyleBuilder?.BuildForParagraph(fetchDefaults: true)) ?? UserUtils.StyleSheet.DefaultStyleBuilder().BuildForParagraph(true), Formatting), Author, Content, Date, Initials, Name);
    }
}
