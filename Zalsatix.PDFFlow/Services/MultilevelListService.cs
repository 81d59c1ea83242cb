/*
 * Numbers multilevel list items from an ordered record of each item's level and style. One record
 * serves the main document flow and a separate one is used while a repeating area is laid out.
 * Items are appended in layout order, and GetCurrentElementNumber counts back through the record
 * to number the last item, optionally prefixing its ancestors' numbers.
 * SetIsRepeatingAreaLayoutedNow switches which record every other method uses.
 */
using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Infrastructure.Services;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Services.Data;
using Zalsatix.PDFFlow.UserUtils;

namespace Zalsatix.PDFFlow.Services
{
    internal class MultilevelListService : IMultilevelListService
    {
        private readonly List<ListLevelCacheElement> documentFlowList = new ();
        private readonly List<ListLevelCacheElement> repeatingAreaList = new ();
        private bool isRepeatingAreaLayoutedNow;

        public void CreateListLevelCacheElement(uint level, NumerationStyle? numerationStyle)
        {
            var listLevelCacheElement = new ListLevelCacheElement
            {
                Level = level,
                NumerationStyle = numerationStyle,
            };

            if (isRepeatingAreaLayoutedNow)
            {
                repeatingAreaList.Add(listLevelCacheElement);
            }
            else
            {
                documentFlowList.Add(listLevelCacheElement);
            }
        }

        public string GetCurrentElementNumber(bool hierarchicNumeration)
        {
            List<ListLevelCacheElement> numberingList;

            if (isRepeatingAreaLayoutedNow)
            {
                numberingList = repeatingAreaList;
            }
            else
            {
                numberingList = documentFlowList;
            }

            // At least one element must have been added; with an empty record the index is -1 and
            // ElementAt throws. A null style falls back to the enum's default value.
            int lastElementNum = numberingList.Count - 1;
            string listNumber = NumerationFormatter.GetFormattedNumber(
                    GetNumberOnCurrentLevel(lastElementNum),
                    numberingList.ElementAt(lastElementNum).NumerationStyle.GetValueOrDefault())
                + ".";

            if (hierarchicNumeration == false)
            {
                return listNumber;
            }

            uint currLevel = numberingList.ElementAt(lastElementNum).Level;

            // Walking backward, each element shallower than the last prefixed level is the nearest
            // ancestor, and its number is prepended. For example, levels 0,1,1 yield counts 1 for
            // level 0 and 2 for level 1, joined as the formatted 1, a dot, the formatted 2 and a
            // dot.
            for (int i = lastElementNum; i >= 0; --i)
            {
                var element = numberingList.ElementAt(i);
                if (element.Level < currLevel)
                {
                    listNumber =
                        NumerationFormatter.GetFormattedNumber(
                            GetNumberOnCurrentLevel(i),
                            element.NumerationStyle.GetValueOrDefault())
                        + "." + listNumber;
                    currLevel = element.Level;
                }
            }

            return listNumber;
        }

        /// <summary>
        /// Counts the elements at the same level as the one at elementIndex, going backward until a
        /// shallower element appears. A new parent therefore restarts the count, and deeper
        /// elements in between are ignored. For example, levels 0,1,2,1 at index 3 give 2.
        /// </summary>
        private int GetNumberOnCurrentLevel(int elementIndex)
        {
            List<ListLevelCacheElement> numberingList;

            if (isRepeatingAreaLayoutedNow)
            {
                numberingList = repeatingAreaList;
            }
            else
            {
                numberingList = documentFlowList;
            }

            uint curentLevel = numberingList.ElementAt(elementIndex).Level;
            int groupStackedValue = 0;

            for (int i = elementIndex; i >= 0; --i)
            {
                var element = numberingList.ElementAt(i);
                if (element.Level < curentLevel)
                {
                    break;
                }

                if (element.Level == curentLevel)
                {
                    ++groupStackedValue;
                }
            }

            return groupStackedValue;
        }

        /// <summary>
        /// Clears only the record for the current mode.
        /// </summary>
        public void ClearList()
        {
            if (isRepeatingAreaLayoutedNow)
            {
                repeatingAreaList.Clear();
            }
            else
            {
                documentFlowList.Clear();
            }
        }

        /// <summary>
        /// Leaving repeating-area mode drops that record, so each repeating area numbers from
        /// scratch. Entering the mode keeps whatever the record holds.
        /// </summary>
        public void SetIsRepeatingAreaLayoutedNow(bool isLayouted)
        {
            if (!isLayouted)
            {
                repeatingAreaList.Clear();
            }

            isRepeatingAreaLayoutedNow = isLayouted;
        }
    }
}
