using System;
using System.Linq;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Image = Zalsatix.PDFFlow.Models.Content.Image;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Extensions used for adding an image
    /// </summary>
    public static class ImageExtensions
    {

        /// <summary>
        /// Rule for overloads that take an explicit size: OriginalSize and Stretch throw
        /// ArgumentException. Every other ScalingMode value, including None and UserDefined,
        /// passes.
        /// </summary>
        internal static void PreconditionScalingForSize(ScalingMode scaling)
        {
            // Both rejected modes derive the dimension from the picture or the container, so they
            // cannot be combined with a caller-given size.
            if (scaling == ScalingMode.OriginalSize || scaling == ScalingMode.Stretch)
                throw new ArgumentException("The ScalingMode is not suitable. The possible mode is None or UserDefined.");
        }

        /// <summary>
        /// Rule for overloads without a size: only UserDefined throws, because there is no
        /// user-supplied dimension for it to use. None, OriginalSize and Stretch pass.
        /// </summary>
        internal static void PreconditionScalingWithoutSize(ScalingMode scaling)
        {
            if (scaling == ScalingMode.UserDefined)
                throw new ArgumentException("The ScalingMode is not suitable. The possible mode is None, OriginalSize or Stretch mode.");
        }

        #region Extensions for ParagraphBuilder
        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="configure">Optional configuration action</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, string filePath, Action<InlineImageBuilder> configure, bool addTabulationSymbol = false)
        {
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph);
            // The configure action may be null and is then skipped. It runs before SetFile, so the
            // filePath argument replaces any file the action sets.
            configure?.Invoke(builder);
            // Setting the file last means it cannot be overridden from inside configure.
            builder.SetFile(filePath);
            // An empty text run is appended whenever the paragraph's last element is a tab symbol.
            // After that, the paragraph never ends on a bare tab element once this method returns.
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return builder;
        }

       

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, byte[] content, Action<InlineImageBuilder> configure, bool addTabulationSymbol = false)
        {
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph);
            // Same order as the path overload. The content bytes are applied after configure, so
            // they replace any data the action sets.
            configure?.Invoke(builder);
            builder.SetData(content);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return builder;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="configure">Optional configuration action</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, string filePath, Action<InlineImageBuilder> configure, bool addTabulationSymbol = false)
        {
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph);
            // Same sequence as AddInlineImage, but returns the paragraph instead of the image
            // builder, so callers chain further paragraph calls.
            configure?.Invoke(builder);
            builder.SetFile(filePath);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return paragraph;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, byte[] content, Action<InlineImageBuilder> configure, bool addTabulationSymbol = false)
        {

            InlineImageBuilder builder = InlineImageBuilder.New(paragraph);
            // The action is optional and runs before SetData, so the content argument wins over
            // data set inside it.
            configure?.Invoke(builder);
            builder.SetData(content);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return paragraph;
        }


        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, string filePath, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Width and height are packed into an XSize. The scaling check happens in the size
            // overload, so this one adds no validation of its own.
            return AddInlineImageToParagraph(paragraph, filePath, new XSize(width, height), scale, addTabulationSymbol);
        }


        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, string filePath, XSize size, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Validation runs before the builder is created. A rejected mode throws before
            // anything is added to the paragraph.
            PreconditionScalingForSize(scale);
            // Size and scale are applied before the file. The created builder is discarded, so the
            // paragraph is the only handle left to the caller.
            InlineImageBuilder.New(paragraph).SetSize(size).SetScale(scale).SetFile(filePath);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return paragraph;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scale">The image scaling mode. With an original dimension the mode should be ScalingMode.None or UserDefined. With a custom dimension the dimension should be specified (see: AddInlineImageToParagraph(this ParagraphBuilder paragraph, string filePath, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false))</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, string filePath, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Without a size, UserDefined throws here before the image builder is created.
            PreconditionScalingWithoutSize(scale);
            // No size is set, so the dimensions depend on the chosen mode together with the
            // picture itself.
            InlineImageBuilder.New(paragraph).SetScale(scale).SetFile(filePath);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return paragraph;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, byte[] content, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Forwards width and height as an XSize; the size overload performs the scaling check.
            return AddInlineImageToParagraph(paragraph, content, new XSize(width, height), scale, addTabulationSymbol);
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, byte[] content, XSize size, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Throws for OriginalSize or Stretch before the paragraph is touched.
            PreconditionScalingForSize(scale);
            // The raw bytes are applied last, after size and scale.
            InlineImageBuilder.New(paragraph).SetSize(size).SetScale(scale).SetData(content);

            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);
            return paragraph;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scale">The image scaling mode. With an original dimension the mode should be ScalingMode.None or UserDefined. With a custom dimension the dimension should be specified (see: AddInlineImageToParagraph(this ParagraphBuilder paragraph, byte[] content, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false))</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        [Obsolete("This method is obsolete. Please use AddInlineImage")]
        public static ParagraphBuilder AddInlineImageToParagraph(this ParagraphBuilder paragraph, byte[] content, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Throws for UserDefined before any builder is created.
            PreconditionScalingWithoutSize(scale);
            // The builder is not returned; the paragraph is returned so chaining stays on the
            // paragraph.
            InlineImageBuilder.New(paragraph).SetScale(scale).SetData(content);
            if(paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);
            return paragraph;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, string filePath, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Packs width and height into an XSize; validation is done by the size overload it
            // calls.
            return AddInlineImage(paragraph, filePath, new XSize(width, height), scale, addTabulationSymbol);
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, string filePath, XSize size, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Rejects OriginalSize and Stretch before the image is created, so a failed call
            // leaves the paragraph unchanged.
            PreconditionScalingForSize(scale);
            // The builder is kept and returned, so callers can keep configuring the image after
            // the call.
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph).SetSize(size).SetScale(scale).SetFile(filePath);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return builder;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scale">The image scaling mode. With an original dimension the mode should be ScalingMode.None or UserDefined. With a custom dimension the dimension should be specified (see: AddInlineImage(this ParagraphBuilder paragraph, string filePath, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false))</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, string filePath, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Rejects UserDefined before any change to the paragraph.
            PreconditionScalingWithoutSize(scale);
            // Only scale and file are set; the size is left to the builder's own handling for the
            // mode.
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph).SetScale(scale).SetFile(filePath);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);

            return builder;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, byte[] content, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Packs width and height into an XSize, for example 100 and 50 become a 100 by 50
            // size, then defers to the size overload.
            return AddInlineImage(paragraph, content, new XSize(width, height), scale, addTabulationSymbol);
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scale">The image scaling mode. With static dimension the mode should be None or UserDefined.</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, byte[] content, XSize size, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Throws before the builder is created when the mode cannot take an explicit size.
            PreconditionScalingForSize(scale);
            // Order is size, scale, then data. The returned builder allows further settings.
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph).SetSize(size).SetScale(scale).SetData(content);

            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);
            return builder;
        }

        /// <summary>
        /// Adds an inline image to a paragraph
        /// </summary>
        /// <param name="paragraph">The paragraph to add image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scale">The image scaling mode. With an original dimension the mode should be ScalingMode.None or UserDefined. With a custom dimension the dimension should be specified (see: AddInlineImage(this ParagraphBuilder paragraph, byte[] content, float width, float height, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false))</param>
        /// <param name="addTabulationSymbol">Indicates that the inline image should be preceeded with the tabulation symbol. By default is false</param>
        public static InlineImageBuilder AddInlineImage(this ParagraphBuilder paragraph, byte[] content, ScalingMode scale = ScalingMode.None, bool addTabulationSymbol = false)
        {
            // Throws for UserDefined, because this overload has no size to pair with it.
            PreconditionScalingWithoutSize(scale);
            // Data is applied last, after the scale mode.
            InlineImageBuilder builder = InlineImageBuilder.New(paragraph).SetScale(scale).SetData(content);
            if (paragraph.Content.Count > 0 && paragraph.Content.Last() is TabSymbolElementBuilder)
                paragraph.AddText("");

            if (addTabulationSymbol)
                AddTabulation(paragraph);
            return builder;
        }

        /// <summary>
        /// Wraps the tab symbol between two empty text runs. The last element is then text, so a
        /// later inline image added to this paragraph does not trigger the extra empty run in the
        /// tab check.
        /// </summary>
        private static void AddTabulation(ParagraphBuilder paragraph)
        {
            paragraph.AddText("");
            // The tab element is added straight to Content rather than through a text call, which
            // is why the empty runs on either side are added separately.
            paragraph.Content.Add(TabSymbolElementBuilder.New());
            paragraph.AddText("");
        }


        #endregion


        #region Extensions for RepeatingAreaBuilder
        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">The path to an image</param>
        /// <param name="configure">Optional configuration action</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, string filePath, Action<ImageBuilder> configure)
        {
            // FromArea ties the image to the repeating area rather than a section, which is the
            // difference from the SectionBuilder overloads.
            ImageBuilder builder = ImageBuilder.FromArea(areaBuilder);
            // A null configure is skipped. The action runs before SetFile, so the filePath
            // argument takes precedence over a file set inside it.
            configure?.Invoke(builder);
            builder.SetFile(filePath);
            return builder;
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, byte[] content, Action<ImageBuilder> configure)
        {
            ImageBuilder builder = ImageBuilder.FromArea(areaBuilder);
            // The action runs first, and the content bytes then replace any data it set.
            configure?.Invoke(builder);
            builder.SetData(content);
            return builder;
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, byte[] content, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize; the size overload does the scaling check.
            return AddImage(areaBuilder, content, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, byte[] content, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Throws for OriginalSize and Stretch before the area gets a new image.
            PreconditionScalingForSize(scaling);
            // The returned ImageBuilder lets the caller chain more image settings.
            return ImageBuilder.FromArea(areaBuilder).SetData(content).SetSize(size).SetScale(scaling);
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, byte[] content, ScalingMode scaling = ScalingMode.None)
        {
            // Throws for UserDefined before the area is changed.
            PreconditionScalingWithoutSize(scaling);
            return ImageBuilder.FromArea(areaBuilder).SetData(content).SetScale(scaling);
        }


        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, string filePath, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and defers to the size overload, which
            // validates the mode.
            return AddImage(areaBuilder, filePath, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, string filePath, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // The mode is checked before FromArea, so a rejected mode adds nothing to the area.
            PreconditionScalingForSize(scaling);
            // Here the file is set before the scale, unlike the paragraph overloads. Both values
            // end up on the same builder.
            return ImageBuilder.FromArea(areaBuilder).SetSize(size).SetFile(filePath).SetScale(scaling);
        }


        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        public static ImageBuilder AddImage(this RepeatingAreaBuilder areaBuilder, string filePath, ScalingMode scaling = ScalingMode.None)
        {
            // Rejects UserDefined before the builder is created.
            PreconditionScalingWithoutSize(scaling);
            return ImageBuilder.FromArea(areaBuilder).SetFile(filePath).SetScale(scaling);
        }

        #region Extensions for RepeatingAreaBuilder
        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">The path to an image</param>
        /// <param name="configure">Optional configuration action</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, string filePath, Action<ImageBuilder> configure)
        {
            // Returns the area rather than the image builder, so chaining continues on the area.
            ImageBuilder builder = ImageBuilder.FromArea(areaBuilder);
            // The action is optional and runs before SetFile, which overrides any file set inside
            // it.
            configure?.Invoke(builder);
            builder.SetFile(filePath);
            return areaBuilder;
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, byte[] content, Action<ImageBuilder> configure)
        {
            ImageBuilder builder = ImageBuilder.FromArea(areaBuilder);
            // The content bytes are applied after the action and replace any data it set.
            configure?.Invoke(builder);
            builder.SetData(content);
            return areaBuilder;
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, string filePath, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards to the obsolete size overload.
            return AddImageToRepeatingArea(areaBuilder, filePath, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, string filePath, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Throws before the area gets a new image when the mode cannot take an explicit size.
            PreconditionScalingForSize(scaling);
            // The builder is discarded; only the area is returned.
            ImageBuilder.FromArea(areaBuilder).SetSize(size).SetFile(filePath).SetScale(scaling);
            return areaBuilder;
        }


        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, string filePath, ScalingMode scaling = ScalingMode.None)
        {
            // Rejects UserDefined before any builder is created.
            PreconditionScalingWithoutSize(scaling);
            ImageBuilder.FromArea(areaBuilder).SetFile(filePath).SetScale(scaling);
            return areaBuilder;
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, byte[] content, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards to the obsolete byte overload with
            // a size.
            return AddImageToRepeatingArea(areaBuilder, content, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, byte[] content, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Size, data and scale go onto a new area image; the area is returned for chaining.
            ImageBuilder.FromArea(areaBuilder).SetSize(size).SetData(content).SetScale(scaling);
            return areaBuilder;
        }

        /// <summary>
        /// Adds an image to the repeating area
        /// </summary>
        /// <param name="areaBuilder">The repeating area to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static RepeatingAreaBuilder AddImageToRepeatingArea(this RepeatingAreaBuilder areaBuilder, byte[] content, ScalingMode scaling = ScalingMode.None)
        {
            // Data and scale go onto a new area image, with no size given.
            ImageBuilder.FromArea(areaBuilder).SetData(content).SetScale(scaling);
            return areaBuilder;
        }
        #endregion
        #endregion
        #region Extensions for SectionBuilder
        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">The path to an image</param>
        /// <param name="configure">Optional configuration action</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, string filePath, Action<ImageBuilder> configure)
        {
            // New attaches the image to the section itself, while FromArea targets a repeating
            // area.
            ImageBuilder builder = ImageBuilder.New(sectionBuilder);
            // A null configure is skipped. SetFile after it means the filePath argument wins.
            configure?.Invoke(builder);
            builder.SetFile(filePath);
            return builder;
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, byte[] content, Action<ImageBuilder> configure)
        {
            ImageBuilder builder = ImageBuilder.New(sectionBuilder);
            // The action runs before SetData, so the content argument replaces data set inside it.
            configure?.Invoke(builder);
            builder.SetData(content);
            return builder;
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, byte[] content, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize; the size overload validates the mode.
            return AddImage(sectionBuilder, content, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified. If the image with origonal placing needs to be stretched the value should be ScalingMode.Stretch</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, byte[] content, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // OriginalSize and Stretch throw here before the section is changed.
            PreconditionScalingForSize(scaling);
            // Order is data, size, then scale. The builder is returned for further configuration.
            return ImageBuilder.New(sectionBuilder).SetData(content).SetSize(size).SetScale(scaling);
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, byte[] content, ScalingMode scaling = ScalingMode.None)
        {
            // UserDefined throws here, since no size is supplied.
            PreconditionScalingWithoutSize(scaling);
            return ImageBuilder.New(sectionBuilder).SetData(content).SetScale(scaling);
        }


        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, string filePath, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards, so validation happens once in the
            // size overload.
            return AddImage(sectionBuilder, filePath, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified. If the image with origonal placing needs to be stretched the value should be ScalingMode.Stretch</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, string filePath, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // The check precedes builder creation, so a failed call adds no image.
            PreconditionScalingForSize(scaling);
            return ImageBuilder.New(sectionBuilder).SetSize(size).SetFile(filePath).SetScale(scaling);
        }


        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        public static ImageBuilder AddImage(this SectionBuilder sectionBuilder, string filePath, ScalingMode scaling = ScalingMode.None)
        {
            // Rejects UserDefined before the section gets a new image.
            PreconditionScalingWithoutSize(scaling);
            return ImageBuilder.New(sectionBuilder).SetFile(filePath).SetScale(scaling);
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">The path to an image</param>
        /// <param name="configure">Optional configuration action</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, string filePath, Action<ImageBuilder> configure)
        {
            // Returns the section so callers keep chaining section calls.
            ImageBuilder builder = ImageBuilder.New(sectionBuilder);
            // The action runs before SetFile, which overrides any file chosen inside it.
            configure?.Invoke(builder);
            builder.SetFile(filePath);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, byte[] content, Action<ImageBuilder> configure)
        {
            ImageBuilder builder = ImageBuilder.New(sectionBuilder);
            // The content bytes applied after the action replace any data it set.
            configure?.Invoke(builder);
            builder.SetData(content);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, string filePath, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards to the obsolete size overload.
            return AddImageToSection(sectionBuilder, filePath, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified. If the image with origonal placing needs to be stretched the value should be ScalingMode.Stretch</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, string filePath, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Throws before the section is changed when the mode cannot take an explicit size.
            PreconditionScalingForSize(scaling);
            ImageBuilder.New(sectionBuilder).SetSize(size).SetFile(filePath).SetScale(scaling);
            return sectionBuilder;
        }


        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, string filePath, ScalingMode scaling = ScalingMode.None)
        {
            // Throws for UserDefined before the section is changed.
            PreconditionScalingWithoutSize(scaling);
            ImageBuilder.New(sectionBuilder).SetFile(filePath).SetScale(scaling);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, byte[] content, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards to the obsolete byte overload with
            // a size.
            return AddImageToSection(sectionBuilder, content, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, byte[] content, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Size, data and scale go onto a new section image; the section is returned.
            ImageBuilder.New(sectionBuilder).SetSize(size).SetData(content).SetScale(scaling);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds an image to the section
        /// </summary>
        /// <param name="sectionBuilder">The section to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static SectionBuilder AddImageToSection(this SectionBuilder sectionBuilder, byte[] content, ScalingMode scaling = ScalingMode.None)
        {
            // Data and scale go onto a new section image, with no explicit size.
            ImageBuilder.New(sectionBuilder).SetData(content).SetScale(scaling);
            return sectionBuilder;
        }
        #endregion

        #region Extensions for TableCellBuilder
        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">The path to an image</param>
        /// <param name="config">Optional configuration action</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, string filePath, Action<ImageBuilder> config)
        {
            // FromTable binds the builder to the cell. AddContentItem then receives the caller's
            // action together with this builder.
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // The optional action is handed to AddContentItem. SetFile runs after that call, so
            // the path argument replaces a file set inside it.
            cell.AddContentItem<ImageBuilder, Image>(config, builder);
            builder.SetFile(filePath);
            return builder;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optional configuration action</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, byte[] content, Action<ImageBuilder> configure)
        {
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // Same as the path overload: the content bytes are applied after AddContentItem has
            // run the action.
            cell.AddContentItem<ImageBuilder, Image>(configure, builder);
            builder.SetData(content);
            return builder;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scale">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, byte[] content, float width, float height, ScalingMode scale = ScalingMode.None)
        {
            // Wraps width and height into an XSize; the size overload validates the mode.
            return AddImage(cell, content, new XSize(width, height), scale);
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scale">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified. If the image with origonal placing needs to be stretched the value should be ScalingMode.Stretch</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, byte[] content, XSize size, ScalingMode scale = ScalingMode.None)
        {
            // The mode is checked before the cell builder is created.
            PreconditionScalingForSize(scale);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // The settings go through a lambda passed to AddContentItem, not as calls after it.
            // Data, size and scale are applied by whatever way AddContentItem runs its action.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetData(content).SetSize(size).SetScale(scale), builder );
            return builder;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, byte[] content, ScalingMode scaling = ScalingMode.None)
        {
            // Rejects UserDefined before the cell is changed.
            PreconditionScalingWithoutSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // Data and scale are applied through the action given to AddContentItem, with no size.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetData(content).SetScale(scaling), builder);
            return builder;
        }


        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, string filePath, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and defers to the size overload.
            return AddImage(cell, filePath, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified. If the image with origonal placing needs to be stretched the value should be ScalingMode.Stretch</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, string filePath, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Throws for OriginalSize and Stretch before the builder exists.
            PreconditionScalingForSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // File, size and scale are applied inside the AddContentItem action, in that order.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetFile(filePath).SetSize(size).SetScale(scaling), builder);
            return builder;
        }


        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        public static ImageBuilder AddImage(this TableCellBuilder cell, string filePath, ScalingMode scaling = ScalingMode.None)
        {
            // Throws for UserDefined before the cell is changed.
            PreconditionScalingWithoutSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // File and scale are set inside the action passed to AddContentItem.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetFile(filePath).SetScale(scaling), builder);
            return builder;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="configure">Optional configuration file</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, string filePath, Action<ImageBuilder> configure)
        {
            // Returns the cell instead of the image builder, so chaining continues on the cell.
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // The caller's action goes to AddContentItem first; SetFile afterwards overrides a
            // file set there.
            cell.AddContentItem<ImageBuilder, Image>(configure, builder);
            builder.SetFile(filePath);
            return cell;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="configure">Optiona configuration action</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, byte[] content, Action<ImageBuilder> configure)
        {
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // Content bytes set after AddContentItem replace any data the action set.
            cell.AddContentItem<ImageBuilder, Image>(configure, builder);
            builder.SetData(content);
            return cell;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, string filePath, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards to the obsolete size overload.
            return AddImageToCell(cell, filePath, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified. If the image with origonal placing needs to be stretched the value should be ScalingMode.Stretch</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, string filePath, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // The mode is checked before anything is added to the cell.
            PreconditionScalingForSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // File, size and scale are applied through the AddContentItem action.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetFile(filePath).SetSize(size).SetScale(scaling), builder);
            return cell;
        }


        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="filePath">A path to an image file</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, string filePath, ScalingMode scaling = ScalingMode.None)
        {
            // Rejects UserDefined before the cell is changed.
            PreconditionScalingWithoutSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetFile(filePath).SetScale(scaling), builder);
            return cell;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, byte[] content, float width, float height, ScalingMode scaling = ScalingMode.None)
        {
            // Wraps width and height into an XSize and forwards to the obsolete byte overload with
            // a size.
            return AddImageToCell(cell, content, new XSize(width, height), scaling);
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="size">The image dimension</param>
        /// <param name="scaling">The image scaling mode. For a custom dimension the non-default (ScalingMode.None) value should be specified</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, byte[] content, XSize size, ScalingMode scaling = ScalingMode.None)
        {
            // Throws before the cell gets a new image when the mode cannot take an explicit size.
            PreconditionScalingForSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // Here scale is set before size inside the action. Both values land on the same
            // builder.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetData(content).SetScale(scaling).SetSize(size), builder);
            return cell;
        }

        /// <summary>
        /// Adds an image to the table cell
        /// </summary>
        /// <param name="cell">The cell to add an image to</param>
        /// <param name="content">Image content</param>
        /// <param name="scaling">The image scaling mode. For a original dimension the default (ScalingMode.None) or UserDefined mode should be specified. For a custom size use an overload with the size</param>
        [Obsolete("This method is obsolete. Please use AddImage")]
        public static TableCellBuilder AddImageToCell(this TableCellBuilder cell, byte[] content,  ScalingMode scaling = ScalingMode.None)
        {
            // Rejects UserDefined before any builder is created.
            PreconditionScalingWithoutSize(scaling);
            ImageBuilder builder = ImageBuilder.FromTable(cell);
            // Data and scale are applied inside the AddContentItem action; the cell is returned.
            cell.AddContentItem<ImageBuilder, Image>(img => img.SetData(content).SetScale(scaling), builder);
            return cell;
        }
        #endregion
    }
}
