/*
 * List kind, numbered or bulleted. Numbered is the default zero value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum ListType
    {
        Numbered,
        Bulleted
    }
}
