using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Builds one table column: its width, header content, cell styles, data binding or image.
    /// </summary>
    internal sealed class TableColumnBuilder
    {
        private TableBuilder _table;
        private int _index;
        private TableCellStyle _style;
        private TableCellStyle _headerStyle;

        private TableColumnBuilder()
        {
        }

        internal static TableColumnBuilder New() => new TableColumnBuilder();

        internal TableColumnBinding Binding { get; private set; }

        /// <summary>
        /// The header cell's paragraph; null until header content is added.
        /// </summary>
        internal ParagraphBuilder Header { get; private set; }

        /// <summary>
        /// The image every cell of an image column shows; null for other columns.
        /// </summary>
        internal Image Image { get; private set; }

        internal bool IsImageColumn => Image != null;

        /// <summary>
        /// The style of this column's cells, when it has one of its own.
        /// </summary>
        internal StyleBuilder StyleBuilder { get; private set; }

        /// <summary>
        /// Points, or percent of the table width; unset lets the table share out its width.
        /// </summary>
        internal XUnit Width { get; private set; } = XUnit.Null;

        internal TableColumnBuilder SetTable(TableBuilder table)
        {
            _table = table;
            return this;
        }

        internal TableColumnBuilder SetImage(Image image)
        {
            Image = image;
            return this;
        }

        internal TableColumnBuilder SetBinding(TableColumnBinding binding)
        {
            Binding = binding;
            return this;
        }

        internal TableColumnBuilder AddContentForHeader(string[] headerText)
        {
            HeaderParagraph().AddText(headerText);
            return this;
        }

        internal TableColumnBuilder AddContentForHeader(FormattedTextElementBuilder element)
        {
            HeaderParagraph().AddContent(element);
            return this;
        }

        private ParagraphBuilder HeaderParagraph() => Header ?? (Header = ParagraphBuilder.FromCell(null));

        internal TableColumnBuilder SetStyle(TableCellStyle style)
        {
            _style = style;
            return this;
        }

        internal TableColumnBuilder SetHeaderStyle(TableCellStyle style)
        {
            _headerStyle = style;
            return this;
        }

        internal TableColumnBuilder SetIndex(int index)
        {
            _index = index;
            return this;
        }

        internal TableColumnBuilder SetWidth(XUnit width)
        {
            Width = width;
            return this;
        }

        internal TableColumn Build() =>
            new TableColumn(_index, Binding, _style, _headerStyle, Header?.Build() as Paragraph, Width);
    }
}
