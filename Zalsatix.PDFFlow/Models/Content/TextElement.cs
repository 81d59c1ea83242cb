/*
 * A formatted text element that holds its text as a read-only list of strings and passes its
 * formatting to the base class. Validation checks nothing.
 */
using Zalsatix.PDFFlow.Formatting;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Text element
    /// </summary>
    internal sealed class TextElement : FormattedTextElement
    {
        public IReadOnlyList<string> Content { get; }

        internal TextElement(FormattedTextElementFormatting formatting, IReadOnlyList<string> content)
            : base(formatting)
        {
            // The caller's list reference is stored as given.
            Content = content;
        }

        public override void Validate([CallerMemberName]string contextMessage = "")
        {
        }
    }
}
