/*
 * Names the four sides of a box border.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    internal enum BorderType
    {
        Top,
        Left,
        Right,
        Bottom,
    }
}
