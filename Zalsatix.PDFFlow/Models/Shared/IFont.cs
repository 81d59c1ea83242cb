/*
 * Implemented by types that expose a read-only FontBuilder.
 */
using Zalsatix.PDFFlow.Builder;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal interface IFont
    {
        FontBuilder Font { get; }
    }
}
