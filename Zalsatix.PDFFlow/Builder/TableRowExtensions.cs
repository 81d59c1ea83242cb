using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using System;

namespace Zalsatix.PDFFlow.Builder
{
	/// <summary>
	/// This class provides a number of method convenient for working with TableRowBuilder
	/// </summary>
	public static class TableRowExtensions
	{
		/// <summary>
		/// Adds a new cell into the table row
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <param name="text">The text content of the cell.</param>
		/// <param name="colSpan">The number of columns the cell should span. Should be an integer greater than 1.</param>
		/// <param name="rowSpan">The number of rows the cell should span. Should be an integer greater than 1.</param>
		/// <param name="cellConfigure">The callback that allows configering the cell further. You can assign styles, convert the cell to section and so on in the callback. The callback can be null</param>
		/// <returns>Returns the ither of the table row that can be further configured, ot null if the configuration fails.</returns>
		public static TableRowBuilder AddCellToRow(this TableRowBuilder row, string text, int colSpan = 0, int rowSpan = 0, Action<TableCellBuilder> cellConfigure = null) => row.AddCellToRow(TableCellBuilder.New(), text, colSpan, rowSpan, cellConfigure);

		/// <summary>
		/// Adds a new cell into the table row
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <param name="cellConfigure">The callback that allows configering the cell further. You can assign styles, convert the cell to section and so on in the callback. The callback can be null</param>
		/// <returns>Returns the ither of the table row that can be further configured, ot null if the configuration fails.</returns>
		public static TableRowBuilder AddCellToRow(this TableRowBuilder row, Action<TableCellBuilder> cellConfigure) 
			=> row.AddCellToRow(TableCellBuilder.New(), string.Empty, 0, 0, cellConfigure);

		/// <summary>
		/// Adds a new cell into the table row
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <returns>Returns the ither of the table row that can be further configured, ot null if the configuration fails.</returns>
		public static TableRowBuilder AddCellToRow(this TableRowBuilder row) => row.AddCellToRow(TableCellBuilder.New(), string.Empty);

		/// <summary>
		/// Adds a new cell into the table row
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <param name="cell">The table cell builder in case if the cell should be built prior to adding to the row</param>
		/// <returns>Returns the ither of the table row that can be further configured, ot null if the configuration fails.</returns>
		public static TableRowBuilder AddCellToRow(this TableRowBuilder row, TableCellBuilder cell)
			=> row.AddCellToRow(cell.SetParent(row), string.Empty);

		/// <summary>
		/// Adds a new cell into the table row and returns the just added cell. 
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <param name="text">The text content of the cell.</param>
		/// <param name="colSpan">The number of columns the cell should span. Should be an integer greater than 1.</param>
		/// <param name="rowSpan">The number of rows the cell should span. Should be an integer greater than 1.</param>
		/// <param name="cellConfigure">The callback that allows configering the cell further. You can assign styles, convert the cell to section and so on in the callback. The callback can be null</param>
		/// <returns>Returns the new cell.</returns>
		public static TableCellBuilder AddCell(this TableRowBuilder row, string text, int colSpan = 0, int rowSpan = 0, Action<TableCellBuilder> cellConfigure = null)
		{
			// The overload with an out value creates the cell, so the caller's builder is always a
			// new one.
			row.AddCellToRow(out TableCellBuilder tableCellBuilder, text, colSpan, rowSpan, cellConfigure);
			return tableCellBuilder;
		}

		/// <summary>
		/// Adds a new cell into the table row and returns the just added cell. 
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <param name="cellConfigure">The callback that allows configering the cell further. You can assign styles, convert the cell to section and so on in the callback. The callback can be null</param>
		/// <returns>Returns the new cell.</returns>
		public static TableCellBuilder AddCell(this TableRowBuilder row, Action<TableCellBuilder> cellConfigure)
		{
			row.AddCellToRow(out TableCellBuilder tableCellBuilder, string.Empty, 0, 0, cellConfigure);
			return tableCellBuilder;
		}

		/// <summary>
		/// Adds a new cell into the table row and returns the just added cell. 
		/// </summary>
		/// <param name="row">The table row buidler object</param>
		/// <returns>Returns the new cell.</returns>
		public static TableCellBuilder AddCell(this TableRowBuilder row)
		{
			row.AddCellToRow(out TableCellBuilder tableCellBuilder, string.Empty);
			return tableCellBuilder;
		}
	}
}
