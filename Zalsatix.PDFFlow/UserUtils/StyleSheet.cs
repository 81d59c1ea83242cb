using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.UserUtils
{
    /// <summary>
    /// The document defaults: the root style every style chain ends in, and the default styles of
    /// images, tables and table rows.
    /// </summary>
    internal static class StyleSheet
    {
        public static readonly XUnit DefaultBorderWidth = XUnit.FromPoint(0.5f);
        public static readonly Stroke DefaultBorderStroke = Stroke.None;
        public static readonly Color DefaultBorderColor = Color.Black;
        public static readonly Color DefaultBorderEnabledColor = Color.Black;
        public static readonly Color DefaultUrlColor = Color.Blue;

        private const string DefaultFontName = FontNames.Helvetica;
        private const float DefaultFontSize = 11f;

        /// <summary>
        /// Every style value filled: Helvetica 11 black, no background, no margins, paddings or
        /// visible borders, left/top aligned, single line spacing. It has no parent, so it is built
        /// directly rather than through a style builder.
        /// </summary>
        private static readonly NewStyle _defaultStyle = new NewStyle(
            DefaultFontName, string.Empty, string.Empty, DefaultFontSize,
            false, false, false, Color.Black,
            Stroke.None, Color.Black, Stroke.None, Color.Black,
            Color.None, false, HorizontalAlignment.Left, VerticalAlignment.Top,
            XUnit.Zero, XUnit.Zero, XUnit.Zero, XUnit.Zero,
            DefaultBorderSide(), DefaultBorderSide(), DefaultBorderSide(), DefaultBorderSide(),
            XUnit.Zero, XUnit.Zero, XUnit.Zero, XUnit.Zero,
            XUnit.FromPoint(1f), Stroke.Solid, Color.Black, XUnit.FromPercent(100f),
            XUnit.Zero, 1f, 0f, TextDirection.LeftToRight, TextOverflowAction.Truncate,
            false, PageBreak.InFlow,
            null, ListBullet.Bullet, NumerationStyle.Arabic, false, 20f, false,
            false, Stroke.None, Color.Black,
            XUnit.Null, XUnit.Null, StackFlowOrientation.Horizontal,
            XUnit.Zero, XUnit.Zero, XUnit.Zero, XUnit.Zero);

        private static BorderSide DefaultBorderSide() => new BorderSide(DefaultBorderWidth, DefaultBorderStroke, DefaultBorderColor);

        public static NewStyle DefaultStyle() => _defaultStyle;

        /// <summary>
        /// A new builder whose parent is the default style.
        /// </summary>
        public static StyleBuilder DefaultStyleBuilder() => StyleBuilder.New(_defaultStyle);

        public static FontBuilder DefaultFont() => FontBuilder.New().With(DefaultFontName, DefaultFontSize);

        /// <summary>
        /// Images have no margins, paddings or border of their own by default.
        /// </summary>
        public static StyleBuilder DefaultImageStyleBuilder(StyleBuilder parent) =>
            StyleBuilder.New(parent)
                .SetMarginLeft(XUnit.Zero).SetMarginTop(XUnit.Zero).SetMarginRight(XUnit.Zero).SetMarginBottom(XUnit.Zero)
                .SetPaddingLeft(XUnit.Zero).SetPaddingTop(XUnit.Zero).SetPaddingRight(XUnit.Zero).SetPaddingBottom(XUnit.Zero);

        /// <summary>
        /// Tables draw no outer frame of their own; their cells carry the borders.
        /// </summary>
        public static StyleBuilder DefaultTableStyleBuilder(StyleBuilder parent = null) =>
            StyleBuilder.New(parent)
                .SetBorder(DefaultBorderWidth, Stroke.None, DefaultBorderColor);

        public static NewStyle DefaultTableStyle() => DefaultTableStyleBuilder().BuildForTable();

        /// <summary>
        /// Content cells: thin solid black borders, white background, a padding of 1 point, text
        /// at the top left, cut off where it overflows.
        /// </summary>
        public static StyleBuilder DefaultContentRowStyleBuilder(StyleBuilder parent) =>
            CellStyle(StyleBuilder.New(parent), 0.3f)
                .SetHorizontalAlignment(HorizontalAlignment.Left)
                .SetVerticalAlignment(VerticalAlignment.Top);

        public static NewStyle DefaultContentRowStyle() => DefaultContentRowStyleBuilder(null).BuildForTable();

        /// <summary>
        /// Alternate rows differ from content rows by their orange background.
        /// </summary>
        public static StyleBuilder DefaultAltRowStyleBuilder(StyleBuilder parent) =>
            CellStyle(StyleBuilder.New(parent), 0.5f)
                .SetBackColor(Color.FromRgba(1, 0.6, 0.2, 1));

        /// <summary>
        /// Header cells are at least 20 points high with centred text.
        /// </summary>
        public static StyleBuilder DefaultTableHeaderStyleBuilder(StyleBuilder parent) =>
            CellStyle(StyleBuilder.New(parent), 0.3f)
                .SetTableCellMinHeight(20)
                .SetHorizontalAlignment(HorizontalAlignment.Center)
                .SetVerticalAlignment(VerticalAlignment.Center);

        public static StyleBuilder DefaultTableFooterStyleBuilder(StyleBuilder parent) =>
            CellStyle(StyleBuilder.New(parent), 0.3f);

        private static StyleBuilder CellStyle(StyleBuilder style, float borderWidth) =>
            style.SetBorder(XUnit.FromPoint(borderWidth), Stroke.Solid, Color.Black)
                .SetBackColor(Color.White)
                .SetPaddingLeft(1).SetPaddingTop(1).SetPaddingRight(1).SetPaddingBottom(1)
                .SetParagraphTextOverflowAction(TextOverflowAction.Truncate);
    }
}
