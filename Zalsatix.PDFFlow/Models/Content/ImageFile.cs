using System;
using System.IO;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// The file an image is read from. A null or empty path gives no address.
    /// </summary>
    internal sealed class ImageFile
    {
        public ImageFile(string path)
        {
            if (!string.IsNullOrEmpty(path))
                Href = new Uri(Path.GetFullPath(path));
        }

        public Uri Href { get; }
    }
}
