using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Provides extension methods that add tables, columns and rows.
    /// </summary>
    public static class TableExtensions
    {
        /// <summary>
        /// Adds a table to the section.
        /// </summary>
        public static TableBuilder AddTable(this SectionBuilder sectionBuilder) => TableBuilder.New(sectionBuilder);

        /// <summary>
        /// Adds a column whose width is the given percent of the table width. An empty header text
        /// gives the column no header cell.
        /// </summary>
        public static TableBuilder AddColumnPercentToTable(this TableBuilder table, string headerText, float percent)
        {
            return table.AddColumn(out TableColumnBuilder _, new[] { headerText ?? string.Empty },
                columnConfigure: column => column.SetWidth(XUnit.FromPercent(percent)));
        }

        /// <summary>
        /// Adds a content row to the table.
        /// </summary>
        public static TableRowBuilder AddRow(this TableBuilder table)
        {
            table.AddRow(out TableRowBuilder row, null);
            return row;
        }
    }
}
