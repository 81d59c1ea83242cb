/*
 * Forwards each operation of one build to the native document it is given: adding pages, saving to
 * a path or stream, closing and disposing. Its only state of its own is whether Close has run.
 */
using System.IO;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Services;

namespace Zalsatix.PDFFlow.Services
{
    /// <summary>
    /// Owns the native document of one build: adds its pages, saves and closes it.
    /// </summary>
    internal class DocumentService : IDocumentService
    {
        public DocumentService(INativeDocument nativeDocument)
        {
            NativeDocument = nativeDocument;
        }

        public bool IsClosed { get; private set; }

        public INativeDocument NativeDocument { get; }

        public void Save(string path)
        {
            NativeDocument.Save(path);
        }

        public void Save(Stream stream)
        {
            NativeDocument.Save(stream);
        }

        public void Close()
        {
            NativeDocument.Close();
            // The flag is set only after the native close returns, so a close that throws leaves
            // IsClosed false; Dispose never sets it.
            IsClosed = true;
        }

        public uint AddNewPage(float width, float height)
        {
            NativeDocument.AddNewPage(width, height);
            // Read after the add, so the caller gets the page number the native document reports
            // as current once the new page exists.
            return NativeDocument.CurrentPage;
        }

        public void Dispose()
        {
            NativeDocument.Dispose();
        }
    }
}
