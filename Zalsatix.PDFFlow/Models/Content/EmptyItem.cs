using System.Runtime.CompilerServices;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A block of no height; it takes a place in the flow and draws nothing.
    /// </summary>
    internal sealed class EmptyItem : ContentItem
    {
        private EmptyItem()
        {
        }

        internal static EmptyItem New() => new EmptyItem();

        /// <summary>
        /// Holds no values, so there is nothing to check.
        /// </summary>
        public override void Validate([CallerMemberName] string contextMessage = "")
        {
        }
    }
}
