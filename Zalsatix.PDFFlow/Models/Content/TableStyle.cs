namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// The style values of a whole table.
    /// </summary>
    internal sealed class TableStyle : Style
    {
    }
}
