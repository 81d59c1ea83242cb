/*
 * Pairs the page layouts used for odd pages and for even pages.
 */
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Document
{
    internal sealed class Layout
    {
        public LayoutPage OddPage { get; private set; }

        public LayoutPage EvenPage { get; private set; }

        /// <summary>
        /// Leaves both pages null; the public constructor sets them.
        /// </summary>
        internal Layout() { }

        public Layout(LayoutPage odd, LayoutPage even) : this()
        {
            OddPage = odd;
            EvenPage = even;
        }
    }
}
