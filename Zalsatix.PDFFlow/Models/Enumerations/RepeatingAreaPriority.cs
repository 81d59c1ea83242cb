/*
 * Repeating-area priority. Horizontal is the default zero value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum RepeatingAreaPriority
    {
        Horizontal,
        Vertical
    }
}
