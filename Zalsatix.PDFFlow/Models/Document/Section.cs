namespace Zalsatix.PDFFlow.Models.Document
{
    /// <summary>
    /// A built section: its page definition, its repeating areas on odd and even pages and its
    /// flow content.
    /// </summary>
    internal sealed class Section
    {
        public Section(Page page, Layout layout, SectionContent content)
        {
            Page = page;
            Layout = layout;
            Content = content;
        }

        public Page Page { get; }

        /// <summary>
        /// Null when the section has no repeating areas.
        /// </summary>
        public Layout Layout { get; }

        public SectionContent Content { get; }
    }
}
