using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Formatting;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A run of text with its resolved font, colours, margins and border. The formatting must be
    /// complete (merged with a style), since the font is built from it.
    /// </summary>
    internal abstract class FormattedTextElement : ParagraphElement
    {
        protected FormattedTextElement(FormattedTextElementFormatting formatting)
            : base(formatting.Margins, formatting.HorizontalAlignment.GetValueOrDefault(), default, false,
                formatting.Border, formatting.BackColor.GetValueOrDefault())
        {
            Formatting = formatting;
            Font = formatting.Font;
        }

        public FormattedTextElementFormatting Formatting { get; }

        public FontBuilder Font { get; set; }

        /// <summary>
        /// Checks the font and the border.
        /// </summary>
        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            Font.Build().Validate(contextMessage);
            Border.Validate(contextMessage);
        }
    }
}
