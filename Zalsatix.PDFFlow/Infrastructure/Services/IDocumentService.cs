/*
 * Service around an INativeDocument that reports whether it is closed, saves, closes and adds
 * pages. Its AddNewPage returns a uint, while the native AddNewPage returns a bool.
 */
using System;
using System.IO;
using Zalsatix.PDFFlow.Models.Document;

namespace Zalsatix.PDFFlow.Infrastructure.Services
{
    internal interface IDocumentService : IDisposable
    {
        bool IsClosed { get; }
        void Save(string path);
        void Save(Stream stream);
        void Close();
        INativeDocument NativeDocument { get; }
        uint AddNewPage(float width, float height);
    }
}
