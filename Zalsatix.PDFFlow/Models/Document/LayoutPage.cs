/*
 * Describes one page layout: the envelope that document content flows into, plus the repeating
 * areas placed on that page.
 */
using System.Collections.Generic;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Document
{
    internal sealed class LayoutPage
    {
        public Envelope DocumentFlowArea { get; set; }
        /// <summary>
        /// The constructor replaces this default list with its argument, so a null argument leaves
        /// the property null.
        /// </summary>
        public ICollection<RepeatingArea> RepeatingAreas { get; set; } = new List<RepeatingArea>();

        public LayoutPage(Envelope documentFlowArea, ICollection<RepeatingArea> repeatingAreas)
        {
            DocumentFlowArea = documentFlowArea;
            RepeatingAreas = repeatingAreas;
        }
    }
}
