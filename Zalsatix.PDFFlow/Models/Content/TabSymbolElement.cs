/*
 * A paragraph element that marks a tab symbol; it carries no data, so its validation checks
 * nothing.
 */
using System.Runtime.CompilerServices;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal sealed class TabSymbolElement : ParagraphElement
    {
        internal TabSymbolElement()
        {
        }

        public override void Validate([CallerMemberName]string contextMessage = "")
        {
        }
    }
}
