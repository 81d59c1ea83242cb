/*
 * Font style name string constants, visible only within this assembly.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    internal static class FontStyles
    {
        public const string Italic = "Italic";
        public const string Bold = "Bold";
        public const string Oblique = "Oblique";
        public const string Roman = "Roman";
    }
}
