using System;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Utils
{
    /// <summary>
    /// Turns style builders into resolved styles, with the inheritance rules of the kind of item
    /// that receives them, and merges styles into formatting objects. A document may replace it.
    /// </summary>
    internal sealed class StyleFactory
    {
        public static StyleFactory CreateDefaultStyleFactory() => new StyleFactory();

        public void ApplyStyle(StyleBuilder style, InlineImageBuilder target) =>
            target.ApplyStyle(BuildStyle(style, target.StyleApplierType));

        public void ApplyStyle(StyleBuilder style, LineBuilder target) =>
            target.ApplyStyle(BuildStyle(style, target.StyleApplierType));

        public void ApplyStyle(StyleBuilder style, TableBuilder target) =>
            target.ApplyStyle(BuildStyle(style, target.StyleApplierType));

        /// <summary>
        /// Hands the style to the apply action; a null style is not applied.
        /// </summary>
        public void ApplyStyle(NewStyle style, Action<NewStyle> apply)
        {
            if (style != null)
                apply(style);
        }

        /// <summary>
        /// Builds the style with the rules of the owner's kind; a null builder gives null.
        /// </summary>
        public NewStyle BuildStyle(StyleBuilder style, TableBuilder owner) => BuildStyle(style, owner.StyleApplierType);

        /// <summary>
        /// Values the user set win; unset ones come from the style.
        /// </summary>
        public T GenerateFinalFormatting<T>(NewStyle style, T formatting) =>
            StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues(style, formatting);

        private static NewStyle BuildStyle(StyleBuilder style, StyleApplierType type)
        {
            if (style == null)
                return null;
            switch (type)
            {
                case StyleApplierType.Table:
                    return style.BuildForTable();
                case StyleApplierType.Paragraph:
                    return style.BuildForParagraph();
                case StyleApplierType.Image:
                    return style.BuildForImage();
                default:
                    return style.Build();
            }
        }
    }
}
