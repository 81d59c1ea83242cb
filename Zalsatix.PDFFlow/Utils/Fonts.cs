using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Utils
{
    /// <summary>
    /// Font builders of the standard fonts.
    /// </summary>
    public static class Fonts
    {
        public static FontBuilder Helvetica(float size) => FontBuilder.New().With(FontNames.Helvetica, size);
    }
}
