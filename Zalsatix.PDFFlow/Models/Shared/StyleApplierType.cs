/*
 * Kind of style applier: default, table, paragraph or image.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    internal enum StyleApplierType
    {
        Default,
        Table,    
        Paragraph,
        Image
    }
}
