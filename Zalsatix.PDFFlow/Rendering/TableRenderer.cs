/*
 * Draws a laid-out table: header rows first, then body rows, then footer rows. Within each cell it
 * draws the background fill, an optional strikethrough line, the cell contents and then the
 * border. Paragraph and image contents go to the injected renderers, while a nested table gets its
 * own TableRenderer. Rows and cells come from the TableLayoutUnit carried by a
 * TableLayoutSnapshot, and any other snapshot type is rejected.
 */
using System;
using System.Collections.Generic;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Layouting.Tables;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class TableRenderer : RendererBase<Models.Content.Table>
    {
        private readonly IRenderer<Paragraph> _paragraphRenderer;
        private readonly IRenderer<Image> _imageRenderer;
        /// <summary>
        /// Graphics for the current page. It is set at the start of each public Render call and
        /// used by both private overloads.
        /// </summary>
        private Graphics _graphics;

        public TableRenderer(INativeDocument nativeDocument, IRenderer<Paragraph> paragraphRenderer, IRenderer<Image> imageRenderer) : base(nativeDocument)
        {
            _paragraphRenderer = paragraphRenderer;
            _imageRenderer = imageRenderer;
        }

        public override void Render(LayoutSnapshot snapshot)
        {
            base.Render(snapshot);
            _graphics = NativeDocument.CreateGraphics(snapshot.Context.PageNumber);

            // A null snapshot also fails this pattern and throws.
            if (!(snapshot is TableLayoutSnapshot tableSnapshot))
            {
                throw new InvalidOperationException("Table snapshot can not be null");
            }

            Render(tableSnapshot.TableLayout.HeaderLayouts, tableSnapshot.TableLayout);
            Render(tableSnapshot.TableLayout.RowLayouts, tableSnapshot.TableLayout);
            Render(tableSnapshot.TableLayout.FooterLayouts, tableSnapshot.TableLayout);
        }

        private void Render(IEnumerable<TableRowLayoutUnit> rowLayouts, TableLayoutUnit root)
        {
            // A missing header, body or footer list is skipped, for example a table that has no
            // header.
            if (rowLayouts is null)
            {
                return;
            }

            foreach (var row in rowLayouts)
            {
                foreach (var cell in row.CellLayouts)
                {
                    // The outer cell rectangle, margins included, used for the strikethrough line
                    // and the border.
                    var cellEnvelope = Envelope.Create(cell.AbsolutePosition, new XSize(cell.WorkArea.Width, cell.WorkArea.Height));
                    var tableCell = cell.CellInfo;

                    if (tableCell.Style.BackColor.HasValue)
                    {
                        // The background is inset by the cell margins, so it does not reach the
                        // cell edges where the border is drawn.
                        var envelope = Envelope.Create(new XPoint(cell.AbsolutePosition.X + (float) cell.WorkArea.Margins.Left,
                                                                   cell.AbsolutePosition.Y + (float) cell.WorkArea.Margins.Top),
                                                        new XSize(cell.WorkArea.Width - cell.WorkArea.Margins.Horizontal,
                                                                  cell.WorkArea.Height - cell.WorkArea.Margins.Vertical));
                        _graphics.FillRectangle(envelope, tableCell.Style.BackColor.Value);
                    }

                    if (tableCell.Style.Strikethrough)
                    {
                        // The strike line runs across the full cell width at half its height, with
                        // a width of 0.3. It is drawn before the contents, so they paint over it.
                        _graphics.SetStroke(tableCell.Style.StrikethroughStyle, tableCell.Style.StrikethroughColor, 0.3f);
                        _graphics.DrawLine((float) cellEnvelope.Left, (float) cellEnvelope.Top + (float) cellEnvelope.Height / 2, 
                                           (float)cellEnvelope.Left + (float) cellEnvelope.Width, (float) cellEnvelope.Top + (float) cellEnvelope.Height / 2);
                    }

                    Render(cell);

                    // The border is drawn after the contents so it lies on top of them.
                    if (tableCell.Style.Border.HasValue)
                    {
                        _graphics.DrawBorder(cellEnvelope, tableCell.Style.Border.Value);
                    }
                }
            }
        }

        private void Render(TableCellLayoutUnit cellUnit)
        {
            foreach (var layout in cellUnit.ContentLayouts)
            {
                switch (layout.ContentItem)
                {
                    case Paragraph _:
                        _paragraphRenderer.Render(layout.Snapshot);
                        break;
                    case Image _:
                        _imageRenderer.Render(layout.Snapshot);
                        break;
                    case Models.Content.Table _:
                        // A fresh instance creates its own graphics for the nested snapshot and
                        // leaves this instance's _graphics untouched for the outer table's
                        // remaining cells.
                        new TableRenderer(NativeDocument, _paragraphRenderer, _imageRenderer).Render(layout.Snapshot);
                        break;
                }
            }
        }
    }
}
