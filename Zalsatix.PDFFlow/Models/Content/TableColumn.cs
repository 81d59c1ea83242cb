using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Index can change after construction, while width, styles and header are fixed.
    /// </summary>
    internal class TableColumn
    {
        /// <summary>
        /// The index of the column
        /// </summary>
        internal int Index { get; set; }

        /// <summary>
        /// Column's binding object
        /// </summary>
        public TableColumnBinding Binding { get; }

        /// <summary>
        /// Columns style
        /// </summary>
        public TableCellStyle Style { get; }

        /// <summary>
        /// Columns header style
        /// </summary>
        public TableCellStyle HeaderStyle { get; }

        /// <summary>
        /// Columns header
        /// </summary>
        public Paragraph Header { get; }

        /// <summary>
        /// The column's width in current units
        /// </summary>
        public XUnit Width { get; }

        public TableColumn(int index, TableColumnBinding binding, TableCellStyle style, TableCellStyle headerStyle, Paragraph header, XUnit width)
        {
            Index = index;
            Binding = binding;
            Style = style;
            HeaderStyle = headerStyle;
            // Header paragraph and HeaderStyle describe this column's cell in the header row.
            Header = header;
            Width = width;
        }
    }
}
