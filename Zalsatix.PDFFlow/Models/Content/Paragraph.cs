using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A built paragraph: its elements, tab stops and the paragraph formatting merged with its
    /// style.
    /// </summary>
    internal sealed class Paragraph : ContentItem
    {
        internal Paragraph(ParagraphFormatting formatting, IList<ParagraphElement> content, IList<Tabulation> tabs)
            : base(formatting.Margins, formatting.HorizontalAlignment.GetValueOrDefault(),
                formatting.PageBreak.GetValueOrDefault(), formatting.KeepWithNext.GetValueOrDefault(),
                formatting.Border, formatting.BackColor.GetValueOrDefault())
        {
            Paddings = Box.Empty;
            Content = content;
            Tabs = tabs;
            Font = formatting.Font;
            List = formatting.List;
            FirstLineIndent = formatting.FirstLineIndent.GetValueOrDefault();
            LineSpacing = formatting.LineSpacing ?? 1f;
            JustifyAlignment = formatting.JustifyAlignment.GetValueOrDefault();
            TextOverflowAction = formatting.ParagraphTextOverflowAction.GetValueOrDefault();
            IsOutline = formatting.IsOutlineElement.GetValueOrDefault();
            OutlineLevel = formatting.OutlineLevel.GetValueOrDefault();
        }

        public IList<ParagraphElement> Content { get; }

        /// <summary>
        /// The layouter replaces percent tab stops with absolute ones in place.
        /// </summary>
        public IList<Tabulation> Tabs { get; }

        /// <summary>
        /// Null when the paragraph is not a list item.
        /// </summary>
        public ListElement List { get; }

        public FontBuilder Font { get; }
        public float FirstLineIndent { get; }

        /// <summary>
        /// Multiplies the height of each line; 1 is single spacing.
        /// </summary>
        public float LineSpacing { get; }
        public bool JustifyAlignment { get; }
        public TextOverflowAction TextOverflowAction { get; set; }
        public bool IsOutline { get; }
        public uint OutlineLevel { get; }

        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            Border.Validate(contextMessage);
            foreach (ParagraphElement element in Content)
                element.Validate(contextMessage);
        }
    }
}
