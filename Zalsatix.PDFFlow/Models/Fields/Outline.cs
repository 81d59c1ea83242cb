/*
 * Field text element describing an outline. It holds a caption element, the list of outline
 * entries, a left-indent value, and the color and stroke of the spacing underline. Every value is
 * fixed at construction.
 */
using System.Collections.Generic;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class Outline : FieldTextElement
    {
        public Outline(FormattedTextElementFormatting formatting, Color spacingUnderlineColor,
            Stroke spacingUnderlineStroke,
            IReadOnlyList<OutlineElement> elements, float levelLeftIndent, TextElement caption) : base(formatting)
        {
            SpacingUnderlineColor = spacingUnderlineColor;
            SpacingUnderlineStroke = spacingUnderlineStroke;
            Elements = elements;
            LevelLeftIndent = levelLeftIndent;
            Caption = caption;

        }

        public TextElement Caption { get; }
        public float LevelLeftIndent { get; }
        /// <summary>
        /// Only code inside the assembly can read the entries; the list passed to the constructor
        /// is stored as given.
        /// </summary>
        internal IReadOnlyList<OutlineElement> Elements { get; }
        public Stroke SpacingUnderlineStroke { get; }
        public Color SpacingUnderlineColor { get; }
    }
}
