using System.Collections.Generic;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Document
{
    /// <summary>
    /// The built items of a section or of a repeating area, in the order they were added.
    /// </summary>
    internal sealed class SectionContent
    {
        public ICollection<IContentItem> Items { get; set; } = new List<IContentItem>();
    }
}
