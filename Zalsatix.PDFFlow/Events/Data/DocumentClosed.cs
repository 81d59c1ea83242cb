/*
 * Event payload with no data, signalling that a document was closed.
 */
using Zalsatix.PDFFlow.Core.Events;

namespace Zalsatix.PDFFlow.Events.Data
{
    internal class DocumentClosed
    {
    }
}
