/*
 * Pairs a position envelope with the section content shown there; both are set once through the
 * internal constructor and cannot change.
 */
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Document
{
    internal sealed class RepeatingArea
    {
        internal RepeatingArea(Envelope position, SectionContent content)
        {
            Position = position;
            Content = content;
        }

        public Envelope Position { get; }
        public SectionContent Content { get; }
    }
}
