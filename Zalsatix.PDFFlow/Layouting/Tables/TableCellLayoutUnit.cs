using System.Collections.Generic;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Layouting.Tables
{
    /// <summary>
    /// One laid-out cell: AbsolutePosition is its top-left corner on the page, WorkArea its size
    /// and margins, and ContentLayouts the units of its paragraphs, images and nested tables.
    /// </summary>
    internal class TableCellLayoutUnit : LayoutUnit
    {
        public TableCell CellInfo { get; set; }

        public List<LayoutUnit> ContentLayouts { get; } = new List<LayoutUnit>();
    }
}
