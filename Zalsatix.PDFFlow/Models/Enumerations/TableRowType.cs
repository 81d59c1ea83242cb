/*
 * Table row role: header, content or footer.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum TableRowType
    {
        Header,
        Content,
        Footer
    }
}
