namespace Zalsatix.PDFFlow.Models.Enumerations
{
    /// <summary>
    /// Tells flowing content apart from areas that repeat on each page.
    /// </summary>
    public enum LayoutAreaType
    {
        /// <summary>
        /// Represents area with the document flow (regular content).
        /// </summary>
        DocumentFlowArea,

        /// <summary>
        /// Represents an area, which doesn't have influence to document flow (header or footer etc.)
        /// </summary>
        Repeating
    }
}
