/*
 * Draws one laid-out paragraph onto its page. It may publish an outline entry, then fills the
 * paragraph background, walks every line and block to draw text or inline images, and finally
 * draws the paragraph border. Render writes the per-block position fields just before each block
 * is drawn. RenderTextElement, UnderlineBlock, StrikethroughBlock and FillBackground read those
 * fields instead of taking coordinates as arguments, so they only give correct results while
 * Render's loop is on the matching block. Text and the lines drawn by DrawHaruLine use a y
 * measured up from the page bottom. Background fills, image rectangles and outline link areas use
 * distances measured down from the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Core.Events;
using Zalsatix.PDFFlow.Events.Data;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class ParagraphRenderer : RendererBase<Paragraph>
    {
        /// <summary>
        /// Receives the OutlineCreated event when the paragraph is marked as an outline.
        /// </summary>
        private readonly IEventBus _eventBus;

        public ParagraphRenderer(INativeDocument nativeDocument, IEventBus eventBus) : base(nativeDocument)
        {
            _eventBus = eventBus;
        }

        /// <summary>
        /// The offset fields hold per-block state that Render sets before each block is drawn:
        /// _xOffset is the line's left edge, _yOffset is the line top measured up from the page
        /// bottom, the _block fields are the block's offsets within the line, and
        /// _unitBaselineOffset is the largest baseline among the line's blocks.
        /// </summary>
        private float _xOffset;
        private float _yOffset;
        private float _blockXOffset;
        private float _blockYOffset;
        private float _blockBaselineOffset;
        private float _unitBaselineOffset;
        /// <summary>
        /// Graphics for the snapshot's page, created again on every Render call.
        /// </summary>
        private Graphics _graphics;
        /// <summary>
        /// Line top measured down from the page top, used for background fills and outline link
        /// areas.
        /// </summary>
        private float _unitTop;

        public override void Render(LayoutSnapshot snapshot)
        {
            base.Render(snapshot);
            var unit = snapshot.Unit;

            _graphics = NativeDocument.CreateGraphics(snapshot.Context.PageNumber);

            // The caption joins only the string contents of the first line's blocks, so image
            // blocks add nothing to it. First throws if the paragraph has no lines.
            if (Item.IsOutline)
            {
                var first = unit.LayoutUnits.First();

                _eventBus.Publish(new OutlineCreated
                {
                    Level = Item.OutlineLevel,
                    Top = unit.WorkArea.Top,
                    Left = unit.WorkArea.Left,
                    Caption = string.Concat(first.Blocks.Where(x => x.Content is string).Select(x => x.Content as string))
                });
            }

            var backgroundColor = Item.BackgroundColor;

            // The fill covers the work area moved to the absolute position and shrunk by the
            // margins. For example, a 200-wide area with margins of 10 on the left and right gives
            // a 180-wide fill that starts 10 in.
            if (!backgroundColor.IsTransparent)
            {
                var envelope = unit.WorkArea.GetRectangle(true);

                envelope = envelope
                          .Offset(unit.AbsolutePosition.X + (float) Item.Margins.Left,
                                  unit.AbsolutePosition.Y + (float) Item.Margins.Top)
                          .FromWidth(envelope.Width - Item.Margins.Horizontal)
                          .FromHeight(envelope.Height - Item.Margins.Vertical);

                _graphics.FillRectangle(envelope, Item.BackgroundColor);
            }

            foreach (var item in unit.LayoutUnits)
            {
                foreach (var block in item.Blocks)
                {
                    _xOffset = unit.WorkArea.Left + item.WorkArea.Left;

                    // Uses the parent context's page height when there is one, otherwise the
                    // snapshot's own page height.
                    var height = (snapshot.Context.Parent?.Page?.Height).GetValueOrDefault(snapshot.Context.Page.Height);

                    _unitTop = unit.WorkArea.Top + item.WorkArea.Top;

                    // Flips the line top to a bottom-up y: with a page height of 842 and a line
                    // top of 120, _yOffset is 722.
                    _yOffset = height - _unitTop;

                    _blockXOffset = block.WorkArea.Left;
                    _blockYOffset = block.WorkArea.Top;
                    // For example, a block top of 5 and a baseline of 10 give 15, so the text
                    // baseline sits at 722 - 15 = 707.
                    _blockBaselineOffset = _blockYOffset + block.Baseline;

                    // Because the largest baseline in the line is used, every underline on one
                    // line sits at the same height even when blocks in different fonts have
                    // different baselines.
                    _unitBaselineOffset = item.Blocks.Max(x => x.Baseline);

                    // An outline block renders its text like normal text, then adds a clickable
                    // area over the block that jumps to the inner destination.
                    if (block.Destination is OutlineElement ol)
                    {
                        RenderTextElement(block.Element as FormattedTextElement, item, block);
                        var outlineEnvelope = new Envelope(_xOffset + _blockXOffset, _unitTop + block.WorkArea.Top, block.WorkArea.Width, block.WorkArea.Height, false);
                        _graphics.CreateLinkAnnotation(outlineEnvelope, ol.InnerDestination);
                    }
                    else
                    {
                        switch (block.Element)
                        {
                            case FormattedTextElement fte:
                                RenderTextElement(fte, item, block);
                                break;
                            case InlineImageElement ii:
                            {
                                // The image rectangle starts above the block top by the image's
                                // top padding.
                                var envelope = new Envelope(_xOffset + _blockXOffset, _unitTop + block.WorkArea.Top - ii.Paddings.Top,
                                                            block.WorkArea.Width, block.WorkArea.Height, false);

                                // Embedded bytes take precedence over a file reference. With
                                // neither, no image is drawn, but the border still is.
                                if (ii.ImageContent != null
                                 && ii.ImageContent.Binary != null)
                                {
                                    _graphics.DrawImage(ii.ImageContent.Binary, envelope);
                                }
                                else if (ii.ImageFile.Href != null)
                                {
                                    _graphics.DrawImage(ii.ImageFile.Href.LocalPath, envelope);
                                }

                                // The border rectangle grows outward by the paddings and by half
                                // of each border width, so a border line centred on the edge stays
                                // outside the padding.
                                var borderEnvelope = new Envelope((float)envelope.Left - ii.Paddings.Left - 0.5f *(float)ii.Border.Left.Width!,
                                                             (float)envelope.Top - ii.Paddings.Top - 0.5f * (float)ii.Border.Top.Width!, (float)envelope.Width + ii.Paddings.Horizontal + 0.5f*ii.Border.Horizontal,
                                                             (float)envelope.Height + ii.Paddings.Vertical + 0.5f * ii.Border.Vertical);

                                _graphics.DrawBorder(borderEnvelope, ii.Border);

                                break;
                                }
                        }
                    }
                }
            }

            if (Item.Border.IsRendering())
            {
                // When vertical borders are not repeated on split, this list names Bottom for the
                // first part, Top for the last part, both for a middle part and nothing for an
                // unsplit paragraph. Otherwise it stays empty.
                var borderTypes = new List<BorderType>();

                if (!Item.Border.RepeatVerticalBordersOnSplit)
                {
                    switch (unit.ContentItemPart)
                    {
                        case ContentItemPart.All:
                            break;
                        case ContentItemPart.Beginning:
                            borderTypes.Add(BorderType.Bottom);
                            break;
                        case ContentItemPart.Middle:
                            borderTypes.AddRange(new[] { BorderType.Top, BorderType.Bottom });
                            break;
                        case ContentItemPart.End:
                            borderTypes.Add(BorderType.Top);
                            break;
                    }
                }

                var envelope = unit.WorkArea.GetRectangle(true).Offset(unit.AbsolutePosition.X, unit.AbsolutePosition.Y);
                // Each edge moves outward by half its border width and inward by its margin. For
                // example, a 2-wide border on a paragraph with no margins extends 1 past the work
                // area on every side.
                envelope = envelope.FromLeft((float) envelope.Left - (float)Item.Border.Left.Width! / 2 + (float) Item.Margins.Left)
                                  .FromTop((float) envelope.Top - (float)Item.Border.Top.Width! / 2 + (float) Item.Margins.Top)
                                  .FromWidth((float) envelope.Width + (float)Item.Border.Left.Width! / 2 + (float)Item.Border.Right.Width! / 2 -
                                             Item.Margins.Horizontal)
                                  .FromHeight((float)envelope.Height + (float)Item.Border.Top.Width! / 2 + (float)Item.Border.Bottom.Width! / 2 -
                                              Item.Margins.Vertical);

                _graphics.DrawBorder(envelope, Item.Border, borderTypes.ToArray());
            }
        }

        private void RenderTextElement(FormattedTextElement elem, LayoutUnit unit, LayoutUnitBlock block)
        {
            // The background and underline are drawn before the text so the glyphs paint over
            // them, and the strikethrough is drawn after it so the line crosses the glyphs.
            var font = elem.Font.Build();

            if (!elem.BackgroundColor.IsTransparent)
            {
                FillBackground(unit, block, elem.BackgroundColor);
            }

            if (font.Underline != Stroke.None)
            {
                if (!font.UnderlineColor.IsTransparent)
                    UnderlineBlock(block, font.Underline, font.UnderlineColor);
            }

            // Saving and restoring the state keeps the font, word spacing and fill colour set for
            // this block out of later drawing.
            _graphics.SaveState();
            _graphics.BeginText();
            // The first move goes to the line origin. The second shifts right by the block's left
            // offset and down by its baseline.
            _graphics.MoveTextPosition(_xOffset, _yOffset);
            _graphics.MoveTextPosition(_blockXOffset, -_blockBaselineOffset);

            // Empty or non-string content still opens and closes the text object but shows
            // nothing.
            if (block.Content is string str && !string.IsNullOrEmpty(str))
            {
                _graphics.SetFont(font, font.Size, font.EncodingName, NativeDocument);

                // Word spacing is only set when it is positive. Zero or a negative value leaves
                // the current setting as it is.
                if (block.WordSpace > 0)
                {
                    _graphics.SetWordSpace(block.WordSpace);
                }



                // A transparent font colour skips setting the fill, so the text uses whatever fill
                // colour the graphics state already holds.
                if (!elem.Font.Color.IsTransparent)
                {
                    _graphics.SetFillColor(elem.Font.Color);
                }

                // With no encoding name, or the font-specific one, the string is shown without an
                // encoding. Any other name is passed through.
                if (string.IsNullOrEmpty(font.EncodingName) || font.EncodingName == EncodingNames.FontSpecific)
                {
                    _graphics.ShowText(str);
                }
                else
                {
                    _graphics.ShowText(str, font.EncodingName);
                }
            }

            _graphics.EndText();

            if (block.Element is Url url)
            {
                // The link area spans the block width and one x-height above the baseline.
                var envelope = new Envelope(_xOffset + _blockXOffset, _yOffset - _blockBaselineOffset + block.XHeight, block.WorkArea.Width, block.XHeight, false);
                _graphics.CreateUriLink(envelope, url.Value);
            }

            _graphics.RestoreState();

            if (font.Strikethrough != Stroke.None)
            {
                if (!font.StrikethroughColor.IsTransparent)
                    StrikethroughBlock(block, font.Strikethrough, font.StrikethroughColor);
            }
        }

        private void StrikethroughBlock(LayoutUnitBlock block, Stroke strikethrough, Color strikethroughColor)
        {
            var xOffset = _xOffset + _blockXOffset;
            // The strike line sits half an x-height above the baseline. For Double, the two lines
            // sit 10% of the x-height to either side: an x-height of 5 gives lines at 3 and 2
            // above the baseline.
            var yOffset = _yOffset - _blockBaselineOffset + block.XHeight / 2;

            if (strikethrough != Stroke.Double)
            {
                _graphics.SetStroke(strikethrough, strikethroughColor, 0);
                _graphics.DrawHaruLine(xOffset, yOffset, xOffset + block.WorkArea.Width, yOffset);
            }
            else
            {
                var offset = block.XHeight * 0.1f;
                _graphics.SetStroke(strikethrough, strikethroughColor, 0);
                _graphics.DrawHaruLine(xOffset, yOffset + offset, xOffset + block.WorkArea.Width, yOffset + offset);
                _graphics.DrawHaruLine(xOffset, yOffset - offset, xOffset + block.WorkArea.Width, yOffset - offset);
            }
        }

        private void UnderlineBlock(LayoutUnitBlock block, Stroke underline, Color underlineColor)
        {
            _graphics.SetStroke(underline, underlineColor, 0);

            var xOffset = _xOffset + _blockXOffset;
            // The underline sits 1.2 times the line's largest baseline below the line top. With a
            // baseline of 10 it is 12 below, and a Double underline adds a second line at 14.
            var yOffset = _yOffset - _unitBaselineOffset - _unitBaselineOffset * 0.2f;

            _graphics.DrawHaruLine(xOffset, yOffset, xOffset + block.WorkArea.Width, yOffset);

            if (underline == Stroke.Double)
            {
                yOffset -= _unitBaselineOffset * 0.2f;
                _graphics.SetStroke(underline, underlineColor, 0);
                _graphics.DrawHaruLine(xOffset, yOffset, xOffset + block.WorkArea.Width, yOffset);
            }
        }

        private void FillBackground(LayoutUnit unit, LayoutUnitBlock block, Color color)
        {
            // The fill covers the block's own work area, placed at the line top plus the block top
            // and measured down from the page top.
            var xOffset = _xOffset + _blockXOffset;
            var yOffset = _unitTop;
            _graphics.FillRectangle(new Envelope(xOffset, yOffset + block.WorkArea.Top, block.WorkArea.Width, block.WorkArea.Height, false), color);
        }
    }
}
