namespace Zalsatix.PDFFlow.Models.Enumerations
{
    /// <summary>
    /// Chooses the page style; the choice depends on the page laid out before it in the same area.
    /// </summary>
    public enum LayoutPageType
    {
        /// <summary>
        /// If previous page by the layout layouted on the same area width, this value will apply the same style was used for this.
        /// If this is the rist page by the layout or it's forwarded from another page area, it will use the style for single page.
        /// If the previous page was single, it will use odd page data.
        /// </summary>
        SinglePage,

        /// <summary>
        /// Represents odd pages.
        /// If previous page by the layout layouted on the same area, this value will apply the same style was used for this.
        /// If the previous page was forwarded from another area, it will use the style for the single page.
        /// Is the previous page was single, it will use the even page data.
        /// </summary>
        OddPage,

        /// <summary>
        /// Represents even pages.
        /// If previous page by the layout layouted on the same area, this value will apply the same style was used for this.
        /// If the previous page was forwarded from another area, it will use the style for the single page.
        /// Is the previous page was single, it will use the odd page data.
        /// </summary>
        EvenPage
    }
}
