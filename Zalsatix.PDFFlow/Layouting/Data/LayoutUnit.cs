using System.Collections.Generic;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// A laid-out rectangle: a paragraph and its lines, an image, a line, or a stack flow and its
    /// children.
    /// </summary>
    internal class LayoutUnit
    {
        public LayoutEnvelope WorkArea { get; set; }

        public XSize Size { get; set; }

        /// <summary>
        /// A simple unit is one rectangle of Size with no lines or blocks inside.
        /// </summary>
        public bool IsSimple { get; set; }

        public IContentItem ContentItem { get; set; }

        /// <summary>
        /// The snapshot this unit was handed out with.
        /// </summary>
        public LayoutSnapshot Snapshot { get; set; }

        public List<LayoutUnit> LayoutUnits { get; } = new List<LayoutUnit>();

        public List<LayoutUnitBlock> Blocks { get; } = new List<LayoutUnitBlock>();

        public ContentItemPart ContentItemPart { get; set; }

        /// <summary>
        /// The margins of the work area; set after WorkArea, as the initializers do.
        /// </summary>
        public Box Margins
        {
            get => WorkArea?.Margins ?? Box.Empty;
            set
            {
                if (WorkArea == null)
                    WorkArea = new LayoutEnvelope(0, 0, 0, 0, value);
                else
                    WorkArea.Margins = value;
            }
        }

        /// <summary>
        /// Offset added to the work area when the unit is drawn.
        /// </summary>
        public XPoint AbsolutePosition { get; internal set; }
    }
}
