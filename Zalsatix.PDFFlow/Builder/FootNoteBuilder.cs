/*
 * Holds a footnote's paragraph content, numeration style and number, and converts between them and
 * a FootNote model. Build picks a paragraph style and merges it with this element's own
 * formatting. It also builds the content paragraph. FromFootNote turns the content back into a
 * ParagraphBuilder, so a model can be round-tripped with all three values kept.
 */
using JetBrains.Annotations;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
    internal sealed class FootNoteBuilder : FieldTextElementBuilder
    {
        public NumerationStyle NumerationStyle { get; }
        public ParagraphBuilder Content { get; }
        /// <summary>
        /// Passed to the model unchanged; it is neither checked nor assigned here.
        /// </summary>
        public int Number { get; }

        private FootNoteBuilder (ParagraphBuilder content, NumerationStyle numerationStyle, int number)
        {
            Content = content;
            NumerationStyle = numerationStyle;
            Number = number;
        }

        /// <summary>
        /// Initializes a new footnote builder
        /// </summary>
        /// <param name="content">The text content of this footnote</param>
        /// <returns></returns>
        public static FormattedTextElementBuilder New (ParagraphBuilder content, NumerationStyle numerationStyle, int number)
            => new FootNoteBuilder (content, numerationStyle, number);

        internal ParagraphElement Build ()
        {
            // Style precedence is this element's applied style, then the parent paragraph's style,
            // then the default style sheet. A missing builder at any step gives null and falls
            // through to the next.
            var style = this.StyleBuilder?.BuildForParagraph (true, true)
                  ?? this.ParagraphBuilder?.StyleBuilder?.BuildForParagraph (true, true)
                  ?? StyleSheet.DefaultStyleBuilder ().BuildForParagraph (true, true);
            // User-set values in Formatting are layered over the resolved style to give the final
            // formatting.
            return new Zalsatix.PDFFlow.Models.Fields.FootNote
                (
                    StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues
                        <Zalsatix.PDFFlow.Formatting.FormattedTextElementFormatting> (style, Formatting),
                    NumerationStyle,
                    Content.Build () as Paragraph,
                    Number
                );
        }

        internal static FootNoteBuilder FromFootNote (FootNote footNote)
        {
           return new FootNoteBuilder (ParagraphBuilder.FromParagraph (footNote.Content), footNote.NumerationStyle, footNote.Number);
        }
    }
}
