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
            string context = string.IsNullOrEmpty(contextMessage) ? "" : contextMessage + ": ";
            if (ImageContent.Binary == null)
            {
                if (ImageFile.Href == null)
                    throw new System.ArgumentException(context + "The image has neither data nor a file.");
                if (!File.Exists(ImageFile.Href.LocalPath))
                    throw new FileNotFoundException(context + "The image file does not exist.", ImageFile.Href.LocalPath);
            }
            Core.Utility.Precondition.NotNegative(Width, context + nameof(Width));
            Core.Utility.Precondition.NotNegative(Height, context + nameof(Height));
            Border.Validate(contextMessage);
        }
    }
}
