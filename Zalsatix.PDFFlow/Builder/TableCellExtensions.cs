using System;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Provides extension methods that add content to a <see cref="TableCellBuilder"/>
    /// </summary>
    public static class TableCellExtensions
    {
        /// <summary>
        /// Adds a paragraph with the text to the cell.
        /// </summary>
        public static ParagraphBuilder AddParagraph(this TableCellBuilder cell, string text)
        {
            ParagraphBuilder paragraph = ParagraphBuilder.FromCell(cell);
            paragraph.AddText(text);
            cell.AddContentItem<ParagraphBuilder, Paragraph>(null, paragraph);
            return paragraph;
        }

        /// <summary>
        /// Adds a paragraph to the cell and configures it.
        /// </summary>
        public static ParagraphBuilder AddParagraph(this TableCellBuilder cell, Action<ParagraphBuilder> configure)
        {
            ParagraphBuilder paragraph = ParagraphBuilder.FromCell(cell);
            cell.AddContentItem<ParagraphBuilder, Paragraph>(configure, paragraph);
            return paragraph;
        }

        /// <summary>
        /// Adds a paragraph built elsewhere to the cell.
        /// </summary>
        public static TableCellBuilder AddParagraphToCell(this TableCellBuilder cell, ParagraphBuilder paragraph)
        {
            return cell.AddContentItem<ParagraphBuilder, Paragraph>(null, paragraph);
        }

        /// <summary>
        /// Adds a nested table to the cell.
        /// </summary>
        public static TableBuilder AddTable(this TableCellBuilder cell)
        {
            TableBuilder table = TableBuilder.New(cell);
            cell.AddContentItem<TableBuilder, Table>(null, table);
            return table;
        }

        /// <summary>
        /// Adds an already built image (the image of an image column) to the cell.
        /// </summary>
        internal static TableCellBuilder AddImage(this TableCellBuilder cell, Image image) =>
            cell.AddContentItem(image);
    }
}
