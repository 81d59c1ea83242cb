using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Tab stop: where the next text starts, how it aligns, and what fills the gap before it.
    /// </summary>
    internal sealed class Tabulation
    {
        /// <summary>
        /// The position in the current units.
        /// </summary>
        public XUnit Position { get; set; }

        /// <summary>
        /// Type.
        /// </summary>
        public TabulationType Type { get; set; }

        /// <summary>
        /// Leading symbol (a symbol that goes before the tab)
        /// </summary>
        public TabulationLeading Leading { get; set; }
    }
}
