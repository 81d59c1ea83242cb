/*
 * Holds a document's sections in a blocking collection that the document owns and disposes when it
 * is disposed.
 */
using System.Collections.Concurrent;
using Zalsatix.PDFFlow.Infrastructure;

namespace Zalsatix.PDFFlow.Models.Document
{
    internal sealed class Document : IDocument
    {
        private bool mDisposed;

        public Document(BlockingCollection<Section> sections)
        {
            Sections = sections;
        }

        public BlockingCollection<Section> Sections { get; private set; } = new BlockingCollection<Section>();

        public void Dispose()
        {
            // The flag makes a second Dispose call a no-op, so the collection is disposed only
            // once.
            if (!mDisposed)
            {
                Sections.Dispose();
            }
            mDisposed = true;
        }
    }
}
