using System.Collections.Generic;
using Zalsatix.PDFFlow.Layouting.Data;

namespace Zalsatix.PDFFlow.Layouting.Tables
{
    /// <summary>
    /// A table's part on one page: the repeated header rows, the body rows that fit, and the
    /// footer rows; the header and footer lists are null when the part shows none.
    /// </summary>
    internal class TableLayoutUnit : LayoutUnit
    {
        public List<TableRowLayoutUnit> HeaderLayouts { get; set; }

        public List<TableRowLayoutUnit> RowLayouts { get; } = new List<TableRowLayoutUnit>();

        public List<TableRowLayoutUnit> FooterLayouts { get; set; }
    }
}
