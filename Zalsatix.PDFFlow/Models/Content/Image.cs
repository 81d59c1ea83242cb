using System.IO;
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Rendering;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A block image: the picture from a file or from bytes, its size and scaling, with margins, paddings and border.
    /// </summary>
    internal sealed class Image : ContentItem
    {
        internal Image(Box margins, Box paddings, HorizontalAlignment horizontalAlignment, PageBreak pageBreak,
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
        /// An image already loaded into the native document; when set it is drawn instead of the
        /// file or bytes.
        /// </summary>
        public Graphics.ImageInfo NativeImageObject { get; set; }

        /// <summary>
        /// The image needs bytes or an existing file, and no negative size.
        /// </summary>
        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            Validate(ImageFile, ImageContent, Width, Height, Border, contextMessage);
        }

        /// <summary>
        /// The checks of a block image and of an inline one: bytes or an existing file, no
        /// negative size, a valid border.
        /// </summary>
        internal static void Validate(ImageFile imageFile, ImageContent imageContent, float width, float height,
            Border border, string contextMessage)
        {
            string context = string.IsNullOrEmpty(contextMessage) ? "" : contextMessage + ": ";
            if (imageContent.Binary == null)
            {
                if (imageFile.Href == null)
                    throw new System.ArgumentException(context + "The image has neither data nor a file.");
                if (!File.Exists(imageFile.Href.LocalPath))
                    throw new FileNotFoundException(context + "The image file does not exist.", imageFile.Href.LocalPath);
            }
            Core.Utility.Precondition.NotNegative(width, context + nameof(Width));
            Core.Utility.Precondition.NotNegative(height, context + nameof(Height));
            border.Validate(contextMessage);
        }
    }
}
