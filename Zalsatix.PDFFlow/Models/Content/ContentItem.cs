using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Base of every block the layouters place: paragraphs, tables, images, lines, stack flows and
    /// the elements inside a paragraph. The box values are fixed when the item is built.
    /// </summary>
    internal abstract class ContentItem : IContentItem
    {
        protected ContentItem()
        {
        }

        protected ContentItem(Box margins, HorizontalAlignment horizontalAlignment, PageBreak pageBreak,
            bool keepWithNext, Border border, Color backgroundColor)
        {
            Margins = margins;
            HorizontalAlignment = horizontalAlignment;
            PageBreak = pageBreak;
            KeepWithNext = keepWithNext;
            Border = border;
            BackgroundColor = backgroundColor;
        }

        public bool KeepWithNext { get; protected set; }
        public Color BackgroundColor { get; protected set; }
        public Box Margins { get; protected set; }
        public Box Paddings { get; protected set; }
        public Border Border { get; protected set; }
        public PageBreak PageBreak { get; protected set; }
        public HorizontalAlignment HorizontalAlignment { get; protected set; }
        public ContentItemRenderingState State { get; set; }

        public abstract void Validate([CallerMemberName] string contextMessage = "");
    }
}
