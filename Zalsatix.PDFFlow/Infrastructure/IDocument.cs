/*
 * Exposes a document's sections as a thread-safe BlockingCollection for internal code.
 */
using System.Collections.Concurrent;
using Zalsatix.PDFFlow.Models.Document;

namespace Zalsatix.PDFFlow.Infrastructure
{
    internal interface IDocument
    {
        BlockingCollection<Section> Sections { get; }
    }
}
