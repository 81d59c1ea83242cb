/*
 * Vertical alignment. Top is zero and therefore the default.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
