/*
 * Holds a table's content model: columns, body, header and footer rows, the cell formatting for
 * each kind of row, size and spread options, and callbacks raised while the table is built and
 * laid out. The constructor takes everything at once and passes margins, alignment, border and
 * background from the table formatting to the base content item. Outer border widths are derived
 * lazily from the body rows and feed the Width property. Validate requires the column spans of
 * every row to add up to the column count, and any multipage spread to list at least two pages.
 */
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal sealed class Table : ContentItem
    {
        public bool RepeatHeaders { get; }

        /// <summary>
        /// When True, the table is rendered with columns spreaded onto multiple pages if the row is too wide.
        /// This is the default.
        ///
        /// When False, the table will be forcefully fit to the page width causing the table to be too narrow
        /// or the text overflowing if the text would not fit.
        /// </summary>
        public bool AutomaticMultipageSpreadMode { get; }

        public string TableName { get; }

        /// <summary>
        /// Raw width as supplied to the constructor, before border widths are subtracted; Width
        /// exposes the adjusted value.
        /// </summary>
        private XUnit Width_;

        /// <summary>
        /// Kept so the four row style properties below can be rebuilt from them on each read.
        /// </summary>
        private readonly TableFormatting TableFormatting;
        private readonly TableCellFormatting TableContentRowFormatting;
        private readonly TableCellFormatting TableAltRowFormatting;
        private readonly TableCellFormatting TableHeaderRowFormatting;
        private readonly TableCellFormatting TableFooterRowFormatting;

        internal Table(
            TableFormatting tableFormatting,
            TableCellFormatting tableContentRowFormatting,
            TableCellFormatting tableAltRowFormatting,
            TableCellFormatting tableHeaderRowFormatting,
            TableCellFormatting tableFooterRowFormatting,
            PageBreak pageBreak,
            bool keepWithNext,
            string tableName,
            IList<uint> multipageSpreadColumnsPerPage,
            IList<TableColumn> columns,
            IList<TableRow> rows,
            IList<TableRow> headerRows,
            IList<TableRow> footerRows,
            bool showHeaders,
            bool repeatHeaders,
            bool partialTableBorders,
            bool automaticMultipageSpreadMode,
            XUnit width,
            XUnit height,
            Action<TableColumn> columnCreated,
            Action<TableRow> rowAdded,
            Action<TableRowLayoutEventArgs> rowLayout,
            Action<TableCell> cellAdded,
            Action<TableCellFormattingArgs> cellFormating
            )
            : base(
                  tableFormatting.GetMargins(),
                  tableFormatting.HorizontalAlignment.GetValueOrDefault(),
                  pageBreak,
                  keepWithNext,
                  tableFormatting.GetBorder(),
                  tableFormatting.BackColor.Value)
        {
            TableFormatting = tableFormatting;
            TableContentRowFormatting = tableContentRowFormatting;
            TableAltRowFormatting = tableAltRowFormatting;
            TableHeaderRowFormatting = tableHeaderRowFormatting;
            TableFooterRowFormatting = tableFooterRowFormatting;
            TableName = tableName;
            AutomaticMultipageSpreadMode = automaticMultipageSpreadMode;
            MultipageSpreadColumnsPerPage = multipageSpreadColumnsPerPage;
            Columns = columns;
            Rows = rows;
            HeaderRows = headerRows;
            FooterRows = footerRows;
            ShowHeaders = showHeaders;
            RepeatHeaders = repeatHeaders;
            PartialTableBorders = partialTableBorders;

            // Each width is computed from Rows on first access and then cached by Lazy. Changes to
            // Rows after that first read are not reflected.
            WidthOfLeftTableBorder = new Lazy<float>(() => GetWidthOfLeftTableBorder());
            WidthOfRightTableBorder = new Lazy<float>(() => GetWidthOfRightTableBorder());
            WidthOfTopTableBorder = new Lazy<float>(() => GetWidthOfTopTableBorder());
            WidthOfBottomTableBorder = new Lazy<float>(() => GetWidthOfBottomTableBorder());

            Width_ = width;
            Height = height;
            ColumnCreated = columnCreated;
            RowAdded = rowAdded;
            RowLayout = rowLayout;
            CellAdded = cellAdded;
            CellFormating = cellFormating;
        }

        /// <summary>
        /// The OnX methods raise their callback only when one was supplied; a null callback is
        /// skipped.
        /// </summary>
        internal void OnColumnCreated(TableColumn column) { ColumnCreated?.Invoke(column); }

        internal void OnCellAdded(TableCell cell) { CellAdded?.Invoke(cell); }

        internal void OnRowAdded(TableRow row) { RowAdded?.Invoke(row); }

        internal void OnRowLayout(TableRowLayoutEventArgs args) { RowLayout?.Invoke(args); }

        /// <summary>
        /// The argument object is built only when a formatting callback exists, so no allocation
        /// happens without one.
        /// </summary>
        internal void OnCellFormatting(TableCellBuilder cell, int index)
        {
            if (CellFormating != null)
            {
                TableCellFormattingArgs args = new TableCellFormattingArgs
                {
                    Cell = cell,
                    ColumnIndex = index
                };
                CellFormating(args);
            }
        }

        /// <summary>
        /// Gets the width of the table
        /// Does not include table borders
        /// </summary>
        public XUnit Width
        {
            get
            {
                // A null or zero width is returned unchanged, which also avoids evaluating the
                // lazy border widths.
                if (Width_.IsNull() || Width_ == 0) return Width_;

                // A percentage is returned unchanged, because absolute border widths cannot be
                // subtracted from it.
                if (Width_.Type == MeasurementUnit.Percent) return Width_;

                // Half of the combined outer border widths is removed. For example, a width of 200
                // with a left border of 2 and a right border of 4 gives 200 - 0.5 * 6 = 197.
                // Reading this forces both lazy border widths.
                return Width_ - 0.5f * (WidthOfLeftTableBorder.Value + WidthOfRightTableBorder.Value);
            }
        }

        public XUnit Height { get; }

        /// <summary>
        /// When provided the table will be spreaded equally over the number of pages.
        /// </summary>
        public IList<uint> MultipageSpreadColumnsPerPage { get; }

        public Action<TableCellFormattingArgs> CellFormating { get; }
        public Action<TableColumn> ColumnCreated { get; }
        public Action<TableCell> CellAdded { get; }
        public Action<TableRow> RowAdded { get; }
        public Action<TableRowLayoutEventArgs> RowLayout { get; }

        /// <summary>
        /// These defaults only hold for a constructor that does not assign them; the constructor
        /// shown always sets ShowHeaders and PartialTableBorders.
        /// </summary>
        public bool ShowHeaders { get; } = true;

        public bool PartialTableBorders { get; } = true;

        internal IList<TableRow> HeaderRows { get; } = new List<TableRow>();

        internal IList<TableRow> FooterRows { get; } = new List<TableRow>();

        public IList<TableColumn> Columns { get; } = new List<TableColumn>();

        public IList<TableRow> Rows { get; } = new List<TableRow>();

        public new Border Border
        {
            get => TableFormatting.GetBorder();
            // The getter reflects the table formatting's border, but assignment always throws, so
            // borders can only come from the row styles.
            set => throw new Exception("Table does not support Borders styling. Use 'ContentRowStyle', 'AltRowStyle', 'HeaderRowStyle' instead.");
        }

        /// <summary>
        /// Each read converts the stored formatting into a new style through the builder.
        /// </summary>
        public TableCellStyle ContentRowStyle => TableBuilder.FromTableCellFormattingToCellStyle(TableContentRowFormatting);

        public TableCellStyle AltRowStyle => TableBuilder.FromTableCellFormattingToCellStyle(TableAltRowFormatting);

        public TableCellStyle HeaderRowStyle => TableBuilder.FromTableCellFormattingToCellStyle(TableHeaderRowFormatting);

        public TableCellStyle FooterRowStyle => TableBuilder.FromTableCellFormattingToCellStyle(TableFooterRowFormatting);

        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            // Sums the spans of each row, counting a ColSpan of 0 as 1. For example, spans 0, 2
            // and 1 give 4, which must equal Columns.Count. It stops at the first mismatch, and an
            // empty list of rows passes.
            bool TestRow(IList<TableRow> rows)
            {
                foreach (TableRow row in rows)
                {
                    int colsCount = 0;
                    foreach (TableCell cell in row.Cells)
                    {
                        colsCount += cell.ColSpan == 0 ? 1 : cell.ColSpan;
                    }

                    if (colsCount != Columns.Count)
                    {
                        return false;
                    }
                }

                return true;
            }

            // The suffix only shapes the message passed to the column count check below.
            if (contextMessage != "")
            {
                contextMessage += ": ";
            }

            // Body, header and footer rows are checked in that order, before the column count.
            // With no columns, any row that has cells fails here with the mismatch message.
            if (Rows != null && !TestRow(Rows))
            {
                throw new ArgumentException("The number of columns does not match the actual number in the row.");
            }

            if (HeaderRows != null && !TestRow(HeaderRows))
            {
                throw new ArgumentException("The number of columns does not match the actual number in the row.");
            }

            if (FooterRows != null && !TestRow(FooterRows))
            {
                throw new ArgumentException("The number of columns does not match the actual number in the row.");
            }

            Precondition.BePositive(Columns.Count, contextMessage + nameof(Columns));

            // A null list means no explicit spread; a list with zero or one entry is rejected.
            if (MultipageSpreadColumnsPerPage != null && MultipageSpreadColumnsPerPage.Count < 2)
                throw new ArgumentException("A MultiPage spread table has to have at least two pages.");
        }

        #region Table borders

        internal Lazy<float> WidthOfLeftTableBorder;
        internal Lazy<float> WidthOfRightTableBorder;
        internal Lazy<float> WidthOfTopTableBorder;
        internal Lazy<float> WidthOfBottomTableBorder;

        /// <summary>
        /// Takes the widest left border among the first cells of the body rows only; header and
        /// footer rows are ignored. Every row needs at least one cell, or Cells[0] throws.
        /// </summary>
        private float GetWidthOfLeftTableBorder()
        {
            if (Rows.Count > 0)
            {
                return Rows.Max(row => row.Cells[0].Style.Border.Value.Left.Width.Value);
            }

            return 0;
        }

        /// <summary>
        /// Same as the left side, but using the last cell of each body row.
        /// </summary>
        private float GetWidthOfRightTableBorder()
        {
            if (Rows.Count > 0)
            {
                return Rows.Max(row => row.Cells[row.Cells.Count - 1].Style.Border.Value.Right.Width.Value);
            }

            return 0;
        }

        /// <summary>
        /// Uses only the first body row; if that row has no cells, Max over an empty sequence
        /// throws. With a single row, the top and bottom widths come from the same cells.
        /// </summary>
        private float GetWidthOfTopTableBorder()
        {
            if (Rows.Count > 0)
            {
                return Rows[0].Cells.Max(cell => cell.Style.Border.Value.Top.Width.Value);
            }

            return 0;
        }

        /// <summary>
        /// Uses only the last body row, taking the thickest bottom border among its cells.
        /// </summary>
        private float GetWidthOfBottomTableBorder()
        {
            if (Rows.Count > 0)
            {
                return Rows[Rows.Count - 1].Cells.Max(cell => cell.Style.Border.Value.Bottom.Width.Value);
            }

            return 0;
        }

        #endregion
    }
}
