/*
 * Length units. Point is zero and therefore the default value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum MeasurementUnit
    {
        Point,
        Pixel,
        Millimeter,
        Centimeter,
        Percent,
        Inch,
        Screen,
        Page
    }
}
