/*
 * Paragraph element for one outline entry. It holds the entry's caption, level, page number and
 * top/left position, plus two untyped slots for related objects. Unlike the other field types, its
 * values have public setters, so they can be filled in after construction.
 */
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class OutlineElement : ParagraphElement
    {
        /// <summary>
        /// The Page Number on which the Content of this Area will be displayed. 
        /// </summary>
        public uint PageNumber { get; set; }
        public uint Level { get; set; }
        public float Top { get; set; }
        public float Left { get; set; }

        /// <summary>
        /// Builds an entry with the base class's default paragraph settings; callers set the
        /// properties afterwards.
        /// </summary>
        internal OutlineElement()
        {
        }

        internal OutlineElement(Box margins, HorizontalAlignment horizontalAlignment, PageBreak pageBreak,
            bool keepWithNext, Border border, Color backgroundColor)
            : base(margins, horizontalAlignment, pageBreak, keepWithNext, border, backgroundColor)
        {

        }


        /// <summary>
        /// The caption of this outline element.
        /// </summary>
        public string Caption
        {
            get => _Caption;
            set => _Caption = value;
        }
        private string _Caption;

        /// <summary>
        /// Empty override, so an outline entry never fails validation whatever its values.
        /// </summary>
        public override void Validate([CallerMemberName] string contextMessage = "")
        {
        }

        /// <summary>
        /// These are typed as object, so code that reads them must cast back to the type it stored.
        /// </summary>
        internal object InnerOutline { get; set; }
        internal object InnerDestination { get; set; }
    }
}
