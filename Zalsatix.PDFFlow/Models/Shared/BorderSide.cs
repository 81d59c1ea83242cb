/*
 * BorderSide holds one side of a border: an optional line width, stroke and colour. Its effective
 * Width, which scales the line width for double strokes, decides whether the side counts as set,
 * while Validate checks only the raw line width.
 */
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal readonly struct BorderSide : INull
    {
        internal BorderSide(XUnit? width, Stroke? stroke, Color? color)
        {
            LineWidth = width;
            Stroke = stroke;
            Color = color;
        }

        /// <summary>
        /// The check runs only when a line width exists and reports a value. An empty context
        /// message gives an empty message text.
        /// </summary>
        public void Validate([CallerMemberName] string contextMessage = "")
        {
            var context = string.IsNullOrWhiteSpace(contextMessage)
                ? string.Empty
                : contextMessage + ": The border width is negative.";
            if (LineWidth != null)
                if (LineWidth.Value.HasValue())
                    Precondition.NotNegative(LineWidth.Value, null, context);
        }

        /// <summary>
        /// A Double stroke widens the drawn space by 2.5, so a line width of 2 gives a Width of 5.
        /// Other strokes keep the line width. A missing line width, or one equal to XUnit.Null,
        /// gives null.
        /// </summary>
        public XUnit? Width =>
            LineWidth == null || LineWidth == XUnit.Null
                ? null
                : LineWidth * (Stroke != null && Stroke == Models.Enumerations.Stroke.Double ? 2.5f : 1f);

        internal XUnit? LineWidth { get; }

        public Stroke? Stroke { get; }

        public Color? Color { get; }

        /// <summary>
        ///     Indicates whether the width is not set.
        /// </summary>
        public bool IsNull() => Width == null;

        /// <summary>
        ///     Indicates whether the width is set.
        /// </summary>
        public bool HasValue() => Width != null;
    }
}
