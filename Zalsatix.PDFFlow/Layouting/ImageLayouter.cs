/*
 * Turns an image element into a sized, positioned layout unit. GetNextLayout sends inline images
 * to LayoutInline and casts anything else with ToItemType for LayoutBlock. Picture dimensions are
 * read through graphics that the native document creates for the context's page, and GetSize turns
 * them and the given sizes into the drawn size. The block path then passes the unit through
 * LayouterUtils.AdjustLayoutResult and, if the snapshot still holds a unit, shifts it for
 * horizontal alignment.
 */
using System;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Layouting;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Rendering;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Layouting
{
    /// <summary>
    /// Lays out a block image, or an inline image of a paragraph line. The unit holds one block
    /// with the picture, placed inside the paddings and borders of the unit.
    /// </summary>
    internal class ImageLayouter : BaseLayouter<Image>
    {
        /// <summary>
        /// Used only to create page graphics for reading picture dimensions.
        /// </summary>
        private readonly INativeDocument _nativeDocument;

        public ImageLayouter(INativeDocument nativeDocument)
        {
            _nativeDocument = nativeDocument;
        }

        public override LayoutResult GetNextLayout(object item, LayoutingContext layoutingContext)
        {
            if (layoutingContext == null)
                throw new ArgumentNullException(nameof(layoutingContext));

            // The inline type is tested first, so an inline image never reaches the block path and
            // its cast.
            return item is InlineImageElement inlineImage
                ? LayoutInline(inlineImage, layoutingContext)
                : LayoutBlock(ToItemType(item), layoutingContext);
        }

        /// <summary>
        /// An inline image takes its given size (an unset side comes from the picture's
        /// proportions) at the context's top-left corner and leaves the line's height to the
        /// paragraph; when it is taller than the area, it has to wait for a new context.
        /// </summary>
        private LayoutResult LayoutInline(InlineImageElement image, LayoutingContext context)
        {
            var result = new LayoutResult(image) { Snapshot = { Context = context } };
            XSize size;
            // When both sides are positive the picture is never loaded; a zero or negative side
            // makes the size come from the picture's proportions.
            if (image.Width > 0 && image.Height > 0)
                size = new XSize(image.Width, image.Height);
            else
            {
                var info = LoadImage(image.ImageContent, image.ImageFile, context);
                // The limit is the whole work area width, so a wide picture is scaled down to it.
                size = GetSize(ScalingMode.UserDefined, image.Width, image.Height, info, context.WorkArea.Width);
            }

            // The fit test counts paddings and borders on top of the picture height.
            if (size.Height + image.Paddings.Vertical + image.Border.Vertical > context.WorkArea.Height)
            {
                result.PendingForNewContext();
                return result;
            }

            // The unit sits at the context's top-left corner, and the context's work area is left
            // unchanged here.
            var unit = new LayoutUnit
            {
                ContentItem = image,
                WorkArea = new LayoutEnvelope(context.WorkArea.Left, context.WorkArea.Top, size.Width, size.Height),
                Size = size,
                IsSimple = true,
                Snapshot = result.Snapshot
            };
            result.Snapshot.Unit = unit;
            result.Complete();
            return result;
        }

        private Graphics.ImageInfo LoadImage(ImageContent content, ImageFile file, LayoutingContext context)
        {
            var graphics = _nativeDocument.CreateGraphics(context.PageNumber);
            // Binary content wins when it holds data; otherwise the file's local path is loaded.
            return content?.Binary != null ? graphics.LoadImage(content.Binary) : graphics.LoadImage(file.Href.LocalPath);
        }

        private LayoutResult LayoutBlock(Image image, LayoutingContext context)
        {
            var result = new LayoutResult(image) { Snapshot = { Context = context } };

            // The loaded info is kept on the image, so later calls for the same image skip loading
            // it again.
            if (image.NativeImageObject == null)
                image.NativeImageObject = LoadImage(image.ImageContent, image.ImageFile, context);

            var frameWidth = image.Paddings.Horizontal + (float)image.Border.Horizontal;
            var frameHeight = image.Paddings.Vertical + (float)image.Border.Vertical;
            // The limit leaves room for margins and frame: a 500-wide area with 20 of margins, 10
            // of paddings and 2 of border allows 468.
            var size = GetSize(image.Scale, image.Width, image.Height, image.NativeImageObject, context.WorkArea.Width - image.Margins.Horizontal - frameWidth);

            var unit = new LayoutUnit
            {
                ContentItem = image,
                Size = new XSize(size.Width + frameWidth, size.Height + frameHeight),
                IsSimple = true
            };
            // The picture block is offset by the left and top padding plus border width, with an
            // unset border width counted as zero.
            unit.Blocks.Add(new LayoutUnitBlock
            {
                WorkArea = new LayoutEnvelope(image.Paddings.Left + image.Border.Left.Width.GetValueOrDefault(),
                                              image.Paddings.Top + image.Border.Top.Width.GetValueOrDefault(),
                                              size.Width, size.Height)
            });
            result.Snapshot.Unit = unit;

            LayouterUtils.AdjustLayoutResult(context, unit, result, false);

            // The unit may no longer be on the snapshot after the adjustment, and then it is
            // neither aligned nor linked.
            if (result.Snapshot.Unit != null)
            {
                // Free width is the area minus margins minus the unit: 500 − 0 − 300 with Center
                // shifts by 100.
                unit.WorkArea = unit.WorkArea.Offset(GetAlignmentOffset(image.HorizontalAlignment,
                    context.WorkArea.Width - image.Margins.Horizontal - unit.WorkArea.Width));
                unit.Snapshot = result.Snapshot;
            }

            return result;
        }

        /// <summary>
        /// The drawn size of the picture: the original size for OriginalSize, the full width for
        /// Stretch, otherwise the given size (a missing side keeps the proportions, no size at all
        /// gives the original size); anything wider than the area is scaled down to its width.
        /// </summary>
        private static XSize GetSize(ScalingMode scale, float givenWidth, float givenHeight, Graphics.ImageInfo info, float maxWidth)
        {
            float width = info.Width, height = info.Height;
            // Height per unit of width; a zero-width picture uses 1, as if square.
            var ratio = info.Width > 0 ? info.Height / info.Width : 1;
            switch (scale)
            {
                case ScalingMode.UserDefined:
                // None is handled like UserDefined, and OriginalSize keeps the picture's size: a
                // 400×200 picture given only width 100 gets height 50.
                case ScalingMode.None:
                    if (givenWidth > 0 && givenHeight > 0)
                    {
                        width = givenWidth;
                        height = givenHeight;
                    }
                    else if (givenWidth > 0)
                    {
                        width = givenWidth;
                        height = width * ratio;
                    }
                    else if (givenHeight > 0)
                    {
                        height = givenHeight;
                        // With a zero ratio the height is also used as the width, so no division
                        // by zero happens.
                        width = ratio > 0 ? height / ratio : height;
                    }
                    break;
                case ScalingMode.Stretch:
                    width = maxWidth;
                    height = givenHeight > 0 ? givenHeight : width * ratio;
                    break;
            }

            // A limit of zero or below turns scaling off; otherwise 800×400 under a 400 limit
            // becomes 400×200.
            if (width > maxWidth && maxWidth > 0)
            {
                height *= maxWidth / width;
                width = maxWidth;
            }

            return new XSize(width, height);
        }

        private static float GetAlignmentOffset(HorizontalAlignment alignment, float freeWidth)
        {
            // Without free room the unit keeps its left position, whatever the alignment.
            if (freeWidth <= 0)
                return 0;
            return alignment == HorizontalAlignment.Center ? freeWidth / 2
                 : alignment == HorizontalAlignment.Right ? freeWidth
                 : 0;
        }
    }
}
