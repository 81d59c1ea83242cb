/*
 * A table row holding its cells, height limits, position index, owning table, row type and a user
 * tag.
 */
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal sealed class TableRow
    {
        public List<TableCell> Cells { get; } = new List<TableCell>();

        public TableRow(
            List<TableCell> cells,
            XUnit minHeight,
            XUnit height,
            int index,
            Table table,
            TableRowType rowType,
            object tag)
        {
            // This replaces the empty list from the initializer, so Cells is exactly the caller's
            // list, including null. Table reads the first and last cells of each body row for its
            // border widths.
            Cells = cells;
            MinHeight = minHeight;
            Height = height;
            Index = index;
            Table = table;
            RowType = rowType;
            Tag = tag;
        }

        public XUnit MinHeight { get; }

        public XUnit Height { get; }

        /// <summary>
        /// Index and Table keep internal setters so that they can be reassigned after construction.
        /// </summary>
        public int Index { get; internal set; }

        internal Table Table { get; set; }

        public TableRowType RowType { get; }

        public object Tag { get; }
    }
}
