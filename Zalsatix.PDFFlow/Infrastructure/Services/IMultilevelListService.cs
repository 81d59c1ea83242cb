/*
 * Keeps list numbering per nesting level and produces element numbers, plain or hierarchic, aware
 * of repeating-area layout.
 */
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Infrastructure.Services
{
    internal interface IMultilevelListService
    {
        void CreateListLevelCacheElement(uint level, NumerationStyle? numerationStyle);
        string GetCurrentElementNumber(bool hierarchicNumeration);
        void ClearList();
        void SetIsRepeatingAreaLayoutedNow(bool isRepeatingArea);
    }
}
