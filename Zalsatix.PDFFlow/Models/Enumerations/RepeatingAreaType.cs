/*
 * Repeating-area kinds: header, footer, left or right side, or explicit coordinates.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum RepeatingAreaType
    {
        Header,
        Footer,
        Left,
        Right,
        Coordinates
    }
}
