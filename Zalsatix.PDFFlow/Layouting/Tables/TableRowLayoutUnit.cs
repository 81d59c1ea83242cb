using System.Collections.Generic;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Layouting.Tables
{
    /// <summary>
    /// One laid-out row: its cells and its height on the page.
    /// </summary>
    internal class TableRowLayoutUnit
    {
        public TableRow Row { get; set; }

        public float Height { get; set; }

        public List<TableCellLayoutUnit> CellLayouts { get; } = new List<TableCellLayoutUnit>();
    }
}
