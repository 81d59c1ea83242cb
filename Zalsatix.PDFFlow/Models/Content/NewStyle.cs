/*
 * Holds one style with every value already chosen, as an immutable object. The constructor copies
 * each argument unchanged into the getter-only property of the same name. Nothing here validates,
 * defaults or combines values, so readers get exactly what the caller resolved. The values fall
 * into groups: font, colour and decoration, alignment, per-side margins, borders and paddings,
 * line, paragraph flow, list, table cell and stack flow. Because it implements ILine and
 * IStackFlow, code that only knows those interfaces can read the line and stack flow values from
 * the same object.
 */
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A fully resolved style: every value is filled, from the style builder, its parents or the
    /// document defaults. StyleBuilder builds it; builders merge it into their formatting.
    /// </summary>
    internal sealed class NewStyle : ILine, IStackFlow
    {
        /// <summary>
        /// Arguments are positional, and many neighbours share a type: four XUnit margins, four
        /// BorderSides, four XUnit paddings. A swapped pair therefore compiles without warning, so
        /// keep the order when adding a value. Per-side groups always run Left, Top, Right, Bottom,
        /// the same order Box takes in StackFlow.
        /// </summary>
        internal NewStyle(
            string fontName,
            string fontPath,
            string fontEncodingName,
            float fontSize,
            bool fontItalic,
            bool fontOblique,
            bool fontBold,
            Color fontColor,
            Stroke fontUnderline,
            Color fontUnderlineColor,
            Stroke fontStrikethrough,
            Color fontStrikethroughColor,
            Color backColor,
            bool justifyAlignment,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment,
            XUnit marginLeft,
            XUnit marginTop,
            XUnit marginRight,
            XUnit marginBottom,
            BorderSide borderLeft,
            BorderSide borderTop,
            BorderSide borderRight,
            BorderSide borderBottom,
            XUnit paddingLeft,
            XUnit paddingTop,
            XUnit paddingRight,
            XUnit paddingBottom,
            XUnit lineWidth,
            Stroke lineStroke,
            Color lineColor,
            XUnit lineLength,
            XUnit tableCellMinHeight,
            float lineSpacing,
            float firstLineIndent,
            TextDirection textDirection,
            TextOverflowAction paragraphTextOverflowAction,
            bool keepWithNext,
            PageBreak pageBreak,
            ListType? listType,
            ListBullet listBullet,
            NumerationStyle listNumeration,
            bool listEnabled,
            float listLevelLeftIndent,
            bool listHierarchicNumeration,
            bool isTableCellStrikethrough,
            Stroke cellStrikethrough,
            Color cellStrikethroughColor,
            XUnit stackFlowWidth,
            XUnit stackFlowHeight,
            StackFlowOrientation? stackFlowOrientation,
            XUnit stackFlowSpacingLeft,
            XUnit stackFlowSpacingTop,
            XUnit stackFlowSpacingRight,
            XUnit stackFlowSpacingBottom)
        {
            // Font values are stored as separate fields rather than one font object. Italic and
            // oblique stay apart even though LibharuGraphics treats either one as slanted.
            FontName = fontName;
            FontPath = fontPath;
            FontEncodingName = fontEncodingName;
            FontSize = fontSize;
            FontItalic = fontItalic;
            FontOblique = fontOblique;
            FontBold = fontBold;
            FontColor = fontColor;
            FontUnderline = fontUnderline;
            FontUnderlineColor = fontUnderlineColor;
            FontStrikethrough = fontStrikethrough;
            FontStrikethroughColor = fontStrikethroughColor;
            BackColor = backColor;
            // JustifyAlignment is a flag of its own next to HorizontalAlignment, and Paragraph
            // reads the two separately as well.
            JustifyAlignment = justifyAlignment;
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            // Margins, borders and paddings are kept per side rather than as Box or Border values,
            // so each side is carried independently.
            MarginLeft = marginLeft;
            MarginTop = marginTop;
            MarginRight = marginRight;
            MarginBottom = marginBottom;
            BorderLeft = borderLeft;
            BorderTop = borderTop;
            BorderRight = borderRight;
            BorderBottom = borderBottom;
            PaddingLeft = paddingLeft;
            PaddingTop = paddingTop;
            PaddingRight = paddingRight;
            PaddingBottom = paddingBottom;
            // These four line values are the members ILine requires.
            LineWidth = lineWidth;
            LineStroke = lineStroke;
            LineColor = lineColor;
            LineLength = lineLength;
            TableCellMinHeight = tableCellMinHeight;
            // LineSpacing is a multiplier, with 1 meaning single spacing in Paragraph. Like
            // FirstLineIndent it is a plain float, whereas TableCellMinHeight is an XUnit.
            LineSpacing = lineSpacing;
            FirstLineIndent = firstLineIndent;
            TextDirection = textDirection;
            ParagraphTextOverflowAction = paragraphTextOverflowAction;
            KeepWithNext = keepWithNext;
            PageBreak = pageBreak;
            // Among the list values only ListType is nullable, and ListEnabled is a separate flag.
            // Bullet, numeration, indent per level and hierarchic numbering mirror the values
            // ListElement carries.
            ListType = listType;
            ListBullet = listBullet;
            ListNumeration = listNumeration;
            ListEnabled = listEnabled;
            ListLevelLeftIndent = listLevelLeftIndent;
            ListHierarchicNumeration = listHierarchicNumeration;
            // Cell strikethrough is separate from font strikethrough: a flag plus a stroke and a
            // colour of its own.
            IsTableCellStrikethrough = isTableCellStrikethrough;
            CellStrikethrough = cellStrikethrough;
            CellStrikethroughColor = cellStrikethroughColor;
            // The seven stack flow values are IStackFlow's members. The orientation is nullable
            // because the interface declares it that way.
            StackFlowWidth = stackFlowWidth;
            StackFlowHeight = stackFlowHeight;
            StackFlowOrientation = stackFlowOrientation;
            StackFlowSpacingLeft = stackFlowSpacingLeft;
            StackFlowSpacingTop = stackFlowSpacingTop;
            StackFlowSpacingRight = stackFlowSpacingRight;
            StackFlowSpacingBottom = stackFlowSpacingBottom;
        }

        /// <summary>
        /// Every property is get-only and set once in the constructor, so an instance never changes
        /// after construction and several builders can read the same one.
        /// </summary>
        public string FontName { get; }
        public string FontPath { get; }
        public string FontEncodingName { get; }
        public float FontSize { get; }
        public bool FontItalic { get; }
        public bool FontOblique { get; }
        public bool FontBold { get; }
        public Color FontColor { get; }
        public Stroke FontUnderline { get; }
        public Color FontUnderlineColor { get; }
        public Stroke FontStrikethrough { get; }
        public Color FontStrikethroughColor { get; }
        public Color BackColor { get; }
        public bool JustifyAlignment { get; }
        public HorizontalAlignment HorizontalAlignment { get; }
        public VerticalAlignment VerticalAlignment { get; }
        public XUnit MarginLeft { get; }
        public XUnit MarginTop { get; }
        public XUnit MarginRight { get; }
        public XUnit MarginBottom { get; }
        public BorderSide BorderLeft { get; }
        public BorderSide BorderTop { get; }
        public BorderSide BorderRight { get; }
        public BorderSide BorderBottom { get; }
        public XUnit PaddingLeft { get; }
        public XUnit PaddingTop { get; }
        public XUnit PaddingRight { get; }
        public XUnit PaddingBottom { get; }
        public XUnit LineWidth { get; }
        public Stroke LineStroke { get; }
        public Color LineColor { get; }
        public XUnit LineLength { get; }
        public XUnit TableCellMinHeight { get; }
        public float LineSpacing { get; }
        public float FirstLineIndent { get; }
        public TextDirection TextDirection { get; }
        public TextOverflowAction ParagraphTextOverflowAction { get; }
        public bool KeepWithNext { get; }
        public PageBreak PageBreak { get; }
        /// <summary>
        /// Besides StackFlowOrientation, this is the only nullable property.
        /// </summary>
        public ListType? ListType { get; }
        public ListBullet ListBullet { get; }
        public NumerationStyle ListNumeration { get; }
        public bool ListEnabled { get; }
        public float ListLevelLeftIndent { get; }
        public bool ListHierarchicNumeration { get; }
        public bool IsTableCellStrikethrough { get; }
        public Stroke CellStrikethrough { get; }
        public Color CellStrikethroughColor { get; }
        public XUnit StackFlowWidth { get; }
        public XUnit StackFlowHeight { get; }
        public StackFlowOrientation? StackFlowOrientation { get; }
        public XUnit StackFlowSpacingLeft { get; }
        public XUnit StackFlowSpacingTop { get; }
        public XUnit StackFlowSpacingRight { get; }
        public XUnit StackFlowSpacingBottom { get; }
    }
}
