/*
 * Placement relative to pages or columns. InFlow is the default zero value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    public enum PageBreak
    {
        InFlow,
        NextPage,
        NextEvenPage,
        NextOddPage,
        NextColumn
    }
}
