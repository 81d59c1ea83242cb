using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Layouting.Tables
{
    /// <summary>
    /// The snapshot of a table's part on one page, with its header, body and footer rows.
    /// </summary>
    internal class TableLayoutSnapshot : LayoutSnapshot
    {
        public TableLayoutSnapshot(IContentItem item, TableLayoutUnit tableLayout) : base(item)
        {
            TableLayout = tableLayout;
        }

        public TableLayoutUnit TableLayout { get; }
    }
}
