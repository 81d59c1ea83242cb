/*
 * Draws a laid-out image on its page and then a border around it. Render gets graphics for the
 * snapshot's page and builds the image rectangle from the first block's work area, shifted into
 * page coordinates. It draws one image source and finally frames the result with the padding and
 * half of each border width.
 */
using System.Linq;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Infrastructure.Rendering;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Rendering
{
    internal class ImageRenderer : RendererBase<Image>
    {
        private Graphics _graphics;

        public ImageRenderer(INativeDocument nativeDocument)
            : base(nativeDocument)
        {
        }

        public override void Render(LayoutSnapshot snapshot)
        {
            base.Render(snapshot);
            _graphics = NativeDocument.CreateGraphics(snapshot.Context.PageNumber);
            var unit = snapshot.Unit;
            // Block offsets are relative, first to the unit's work area and then to the unit's
            // absolute position. With no blocks, FirstOrDefault yields null, so the unit needs at
            // least one block.
            var rectangle = unit.Blocks.FirstOrDefault()
                .WorkArea
                .Offset(unit.WorkArea.Left, unit.WorkArea.Top)
                .Offset(unit.AbsolutePosition.X, unit.AbsolutePosition.Y)
                .GetRectangle(false);

            var image = snapshot.Item as Image;
            // The native object takes priority over binary content, and binary content over a file
            // path. If none is set, no image is drawn but the border still is.
            if (image.NativeImageObject != null)
                _graphics.DrawImageNative(image.NativeImageObject.ImageObject, rectangle);
            else if (image.ImageContent.Binary != null)
                _graphics.DrawImage(image.ImageContent.Binary, rectangle);
            else if (image.ImageFile.Href != null)
                _graphics.DrawImage(image.ImageFile.Href.LocalPath, rectangle);

            // The frame grows outward by the padding plus half the border width. For example,
            // rectangle left 100, left padding 5 and left border width 2 give frame left 100 - 5 -
            // 1 = 94.
            var frame = new Envelope(
                new XUnit(rectangle.Left - image.Paddings.Left - 0.5f * image.Border.Left.Width.Value),
                new XUnit(rectangle.Top - image.Paddings.Top - 0.5f * image.Border.Top.Width.Value),
                new XUnit(rectangle.Width + image.Paddings.Horizontal + 0.5f * image.Border.Horizontal),
                new XUnit(rectangle.Height + image.Paddings.Vertical + 0.5f * image.Border.Vertical), false);

            _graphics.DrawBorder(frame, image.Border);
        }
    }
}
