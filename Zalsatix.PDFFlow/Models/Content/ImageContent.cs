namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// The bytes of an image given in memory.
    /// </summary>
    internal sealed class ImageContent
    {
        public byte[] Binary { get; set; }
    }
}
