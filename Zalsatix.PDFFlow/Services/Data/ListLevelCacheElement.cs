/*
 * One recorded list item, holding its nesting level and an optional numeration style.
 */
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Services.Data
{
    internal class ListLevelCacheElement
    {
        internal uint Level { get; set; }
        internal NumerationStyle? NumerationStyle { get; set; }
    }
}
