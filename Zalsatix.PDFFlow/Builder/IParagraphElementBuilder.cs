namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Marks the builders of what a paragraph holds: text runs, fields, tab symbols, inline images
    /// and outline entries.
    /// </summary>
    internal interface IParagraphElementBuilder
    {
    }
}
