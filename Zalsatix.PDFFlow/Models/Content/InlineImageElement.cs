using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// An image inside a paragraph, placed in the line like a word.
    /// </summary>
    internal sealed class InlineImageElement : ParagraphElement
    {
        internal InlineImageElement(Box margins, Box paddings, HorizontalAlignment horizontalAlignment, PageBreak pageBreak,
            bool keepWithNext, Border border, Color backgroundColor, float width, float height, ScalingMode scale,
            ImageFile imageFile, ImageContent imageContent)
            : base(margins, horizontalAlignment, pageBreak, keepWithNext, border, backgroundColor)
        {
            Paddings = paddings;
            Width = width;
            Height = height;
            Scale = scale;
            // Neither holder is ever null, so the renderers can test their values directly.
            ImageFile = imageFile ?? new ImageFile(null);
            ImageContent = imageContent ?? new ImageContent();
        }

        /// <summary>
        /// NaN means the size is taken from the image itself.
        /// </summary>
        public float Width { get; }
        public float Height { get; }
        public ScalingMode Scale { get; }
        public ImageFile ImageFile { get; }
        public ImageContent ImageContent { get; }

        /// <summary>
        /// The image needs bytes or an existing file, and no negative size.
        /// </summary>
        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            Image.Validate(ImageFile, ImageContent, Width, Height, Border, contextMessage);
        }
    }
}
