using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// The builder class that helps building a table cell.
    /// </summary>
    [PublicAPI]
    public sealed class TableCellBuilder
    {
        internal StyleBuilder DefaultStyleFromTable;
        internal StyleBuilder RowStyle;
        private TableRowBuilder _tableRowBuilder;


        private readonly ICollection<object> ContentBuilders = new List<object>();

        private ICollection<IContentItem> Content { get; set; } = new List<IContentItem>();

        /// <summary>
        /// Internal. Formatting of this cell.
        /// </summary>
        internal TableCellFormatting Formatting { get; set; } = new TableCellFormatting();

        internal StyleSet StyleSet { get; set; } = new StyleSet();

        private TableCellBuilder()
        {
        }

        private object Tag { get; set; }

        /// <summary>
        /// Returns the update table column object. Used internally.
        /// </summary>
        internal TableColumn Column { get; set; }
        /// <summary>
        /// Returns the update table row object. Used internally.
        /// </summary>
        internal TableRow Row { get; set; }

        /// <summary>
        /// Copies layout data, tag and owners from an existing cell. The Content collection is
        /// taken over as is, so ClearContent and AddContentItem act on that same collection.
        /// </summary>
        private TableCellBuilder(TableCell cell)
        {
            Content = cell.Content;
            RowIndex = cell.RowIndex;
            CellIndex = cell.CellIndex;
            ColSpan = cell.ColSpan;
            RowSpan = cell.RowSpan;
            Tag = cell.Tag;
            Column = cell.Column;
            Row = cell.Row;
        }

        /// <summary>
        /// Creates a table cell builder.
        /// </summary>
        [NotNull]
        public static TableCellBuilder New()
        {
            return new TableCellBuilder();
        }

        [NotNull]
        internal static TableCellBuilder FromCell([NotNull] TableCell cell)
        {
            // A cell rebuilt from an existing TableCell gets the default table style as its
            // fallback. This lets InitStyle and Build always find a style even though no table is
            // attached.
            return new TableCellBuilder(cell) { DefaultStyleFromTable = StyleSheet.DefaultTableStyleBuilder(null) };
        }

        private int RowIndex { get; set; }
        private int CellIndex { get; set; }
        private int ColSpan { get; set; }
        private int RowSpan { get; set; }

        /// <summary>
        /// Internal. Sets the update table row.
        /// </summary>
        internal TableCellBuilder SetRow(TableRow row)
        {
            Row = row;
            return this;
        }

        /// <summary>
        /// Clears content of this cell.
        /// </summary>
        public void ClearContent()
        {
            Content.Clear();
        }

        /// <summary>
        /// Internal. Sets the update column.
        /// </summary>
        internal TableCellBuilder SetColumn(TableColumn column)
        {
            Column = column;
            return this;
        }

        /// <summary>
        /// Applies style builder instance to the table cell.
        /// </summary>
        /// <param name="style">A style builder instance.</param>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder ApplyStyle([NotNull] StyleBuilder style)
        {
            return ApplyStyle(style, true);
        }

        /// <summary>
        /// With validation on, the style must be applied before any style setter or padding call on
        /// this cell. Otherwise InvalidOperationException is thrown, because a later whole-style
        /// assignment would discard those settings. Internal callers pass false to replace the
        /// style at any time.
        /// </summary>
        internal TableCellBuilder ApplyStyle([NotNull] StyleBuilder style, bool validation)
        {
            if (validation)
            {
                if (IsUserCalledSetStylePropertyMethod || Formatting.IsSetup())
                {
                    throw new InvalidOperationException("Must apply the style first, apply formatting next.");
                }
            }
            StyleBuilder = style;
            return this;
        }

        /// <summary>
        /// Every style setter calls this first. It marks that the user has changed style
        /// properties, which makes a later validated ApplyStyle throw. It also creates StyleBuilder
        /// lazily the first time it is needed.
        /// </summary>
        private void InitStyle()
        {
            IsUserCalledSetStylePropertyMethod = true;
            if (StyleBuilder == null)
            {
                // A new style is derived from the row style. Border and the four paddings inherit
                // from the parent, so the cell gets the row's font, colours and alignment without
                // copying the row's border and padding as its own values.
                if (RowStyle != null)
                {
                    StyleBuilder = StyleBuilder.New(RowStyle).SetBorder(Inherit.Parent).SetPaddingBottom(Inherit.Parent).SetPaddingLeft(Inherit.Parent)
                        .SetPaddingRight(Inherit.Parent).SetPaddingTop(Inherit.Parent);
                }
                else
                {
                    // Without a row style the table default is used directly. Here StyleBuilder is
                    // the same instance as DefaultStyleFromTable, so later setters write into that
                    // instance.
                    StyleBuilder = DefaultStyleFromTable;
                }
            }
        }

        /// <summary>
        /// Internal. Sets the parent row builder.
        /// </summary>
        internal TableCellBuilder SetParent(TableRowBuilder tableRowBuilder)
        {
            _tableRowBuilder = tableRowBuilder;
            return this;
        }

        internal StyleBuilder GetStyle()
        {
            return StyleBuilder;
        }

        internal StyleSet GetStyleSet()
        {
            return StyleSet;
        }

        internal StyleFactory GetStyleFactory()
        {
            return null;
        }

        /// <summary>
        /// Returns the section builder that contains this cell.
        /// </summary>
        public SectionBuilder ToSection()
        {
            return ToRow().ToSection();
        }

        /// <summary>
        /// Returns the repeating area builder that contains this cell.
        /// </summary>
        public RepeatingAreaBuilder ToArea()
        {
            return ToRow().ToArea();
        }

        /// <summary>
        /// Returns the table builder that contains this cell.
        /// </summary>
        public TableBuilder ToTable()
        {
            return ToRow().ToTable();
        }

        /// <summary>
        /// Returns the row builder that contains this cell.
        /// </summary>
        public TableRowBuilder ToRow()
        {
            return _tableRowBuilder ?? throw new UnableToChangeFluentContextException("row", "this cell does not have a parent row yet");
        }

        /// <summary>
        /// Returns the document builder that contains this cell.
        /// </summary>
        public DocumentBuilder ToDocument()
        {
            return ToRow().ToDocument();
        }

        internal bool HasBordersOwnFormatting => true;
        internal bool HasMarginsOwnFormatting => true;

        /// <summary>
        /// Set horizontal alignment
        /// </summary>
        /// <param name="horizontalAlignment">Horizontal alignment - left, center, right, justify</param>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetHorizontalAlignment(HorizontalAlignment horizontalAlignment)
        {
            InitStyle();
            StyleBuilder.SetHorizontalAlignment(horizontalAlignment);
            return this;
        }

        /// <summary>
        /// Set vertical alignment
        /// </summary>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetVerticalAlignment(VerticalAlignment verticalAlignment)
        {
            InitStyle();
            StyleBuilder.SetVerticalAlignment(verticalAlignment);
            return this;
        }

        /// <summary>
        /// Set padding of the cell using 4 parameters: left, top, right, bottom
        /// </summary>
        public TableCellBuilder SetPadding(float left, float top, float right, float bottom)
        {
            // A NaN side is skipped and keeps its previous padding. This lets callers change only
            // some sides, for example SetPadding(5, float.NaN, 5, float.NaN) sets left and right
            // only.
            if (!float.IsNaN(left))
            {
                Formatting.PaddingLeft = left;
            }
            if (!float.IsNaN(top))
            {
                Formatting.PaddingTop = top;
            }
            if (!float.IsNaN(right))
            {
                Formatting.PaddingRight = right;
            }
            if (!float.IsNaN(bottom))
            {
                Formatting.PaddingBottom = bottom;
            }
            return this;
        }

        /// <summary>
        /// Set padding of the cell using <see cref="Box"/> instance.
        /// </summary>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetPadding(Box paddings)
        {
            // Each Box side is converted to float and goes through the NaN-aware overload above.
            SetPadding(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
            return this;
        }

        /// <summary>
        /// Set the same padding for left, right, top, and bottom.
        /// </summary>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetPadding(float paddings)
        {
            return SetPadding(paddings, paddings, paddings, paddings);
        }

        /// <summary>
        /// Set padding of the cell using 2 parameters: horizontal and vertical.
        /// </summary>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetPadding(float horizontal, float vertical)
        {
            // The Box is built with the vertical value first and the horizontal value second, the
            // reverse of this method's parameter order.
            return SetPadding(new Box(vertical, horizontal));
        }

        /// <summary>
        /// Sets any object as a table cell's tag. 
        /// </summary>
        public TableCellBuilder SetTag(object tag)
        {
            Tag = tag;
            return this;
        }

        /// <summary>
        /// Gets the tag associated with the table cell
        /// </summary>
        public object GetTag()
        {
            return Tag;
        }

        /// <summary>
        /// Format text italic or not.
        /// </summary>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetItalic(bool isItalic = true)
        {
            InitStyle();
            StyleBuilder.SetFontItalic(isItalic);
            return this;
        }

        /// <summary>
        /// Format text size.
        /// </summary>
        public TableCellBuilder SetFontSize(float size)
        {
            InitStyle();
            StyleBuilder.SetFontSize(size);
            return this;
        }

        /// <summary>
        /// Format text color.
        /// </summary>
        public TableCellBuilder SetFontColor(Color color)
        {
            InitStyle();
            StyleBuilder.SetFontColor(color);
            return this;
        }

        /// <summary>
        /// Format text font.
        /// </summary>
        public TableCellBuilder SetFontName(string name)
        {
            InitStyle();
            StyleBuilder.SetFontName(name);
            return this;
        }

        /// <summary>
        /// Format text bold or not.
        /// </summary>
        public TableCellBuilder SetBold(bool isBold = true)
        {
            InitStyle();
            StyleBuilder.SetFontBold(isBold);
            return this;
        }

        /// <summary>
        /// Format text oblique or not.
        /// </summary>
        public TableCellBuilder SetOblique(bool isOblique = true)
        {
            InitStyle();
            StyleBuilder.SetFontOblique(isOblique);
            return this;
        }

        /// <summary>
        /// Format text underline.
        /// </summary>
        public TableCellBuilder SetUnderline(Stroke stroke, Color color)
        {
            InitStyle();
            StyleBuilder.SetFontUnderline(stroke, color);
            return this;
        }

        /// <summary>
        /// Underline text.
        /// </summary>
        public TableCellBuilder SetUnderline()
        {
            InitStyle();
            // The underline is set to Solid only when none is set, so an existing stroke such as a
            // dashed underline is kept.
            if (StyleBuilder.GetFont().Underline == Stroke.None)
            {
                StyleBuilder.SetFontUnderline(Stroke.Solid);
            }
            return this;
        }

        /// <summary>
        /// Set text underline stroke.
        /// </summary>
        public TableCellBuilder SetUnderlineStroke(Stroke style)
        {
            InitStyle();
            StyleBuilder.SetFontUnderline(style);
            return this;
        }

        /// <summary>
        /// Set text underline color.
        /// </summary>
        public TableCellBuilder SetUnderlineColor(Color color)
        {
            InitStyle();
            StyleBuilder.SetFontUnderline(color);
            
            return this;
        }

        /// <summary>
        /// Format text strikethrough.
        /// </summary>
        public TableCellBuilder SetStrikethrough(Stroke stroke, Color color, bool isWholeCell=true)
        {
            InitStyle();
            // With isWholeCell true the line is drawn across the whole cell. With false it becomes
            // a font strikethrough on the text only.
            if (isWholeCell)
            {
                StyleBuilder.SetCellStrikethrough(stroke, color);
            }
            else
            {
                StyleBuilder.SetFontStrikethrough(stroke, color);
            }
            return this;
        }

        /// <summary>
        /// Set text strikethrough.
        /// </summary>
        public TableCellBuilder SetStrikethrough()
        {
            InitStyle();
            // Solid is applied only when no strikethrough stroke exists, so an existing stroke is
            // kept.
            if (StyleBuilder.GetFont().Strikethrough == Stroke.None)
            {
                StyleBuilder.SetFontStrikethrough(Stroke.Solid);
            }
            return this;
        }

        /// <summary>
        /// Set strikethrough text stroke.
        /// </summary>
        public TableCellBuilder SetStrikethroughStroke(Stroke stroke)
        {
            InitStyle();
            StyleBuilder.SetFontStrikethrough(stroke);
            return this;
        }

        /// <summary>
        /// Set strikethrough text color.
        /// </summary>
        public TableCellBuilder SetStrikethroughColor(Color color)
        {
            InitStyle();
            StyleBuilder.SetFontStrikethrough(color);
            return this;
        }

        /// <summary>
        /// Set row span.
        /// </summary>
        public TableCellBuilder SetRowSpan(int rowSpan)
        {
            // Any span of 1 or less is stored as 0, which marks no spanning. For example, 1 and -2
            // both become 0, while 3 stays 3.
            RowSpan = rowSpan <= 1 ? 0 : rowSpan;
            return this;
        }

        /// <summary>
        /// Set cell index.
        /// </summary>
        public TableCellBuilder SetCellIndex(int i)
        {
            CellIndex = i;
            return this;
        }
        /// <summary>
        /// Internal. Sets row index.
        /// </summary>
        public TableCellBuilder SetRowIndex(int i)
        {
            RowIndex = i;
            return this;
        }

        /// <summary>
        /// Set column span.
        /// </summary>
        public TableCellBuilder SetColSpan(int colSpan)
        {
            // Same rule as row span: 1 or less is stored as 0, and 4 stays 4.
            ColSpan = colSpan <= 1 ? 0 : colSpan;
            return this;
        }

        internal Zalsatix.PDFFlow.Models.Content.TableCellStyle Style
        {
            // A new TableCellStyle is computed from Formatting on every read. It is not a stored
            // field.
            get => TableBuilder.FromTableCellFormattingToCellStyle(Formatting);
        }
        

        /// <summary>
        /// Sets overflow action
        /// </summary>
        /// <param name="overflowAction">The overflow action as <see cref="TextOverflowAction"/></param>
        /// <returns>The update TableCellBuilder instance</returns>
        public TableCellBuilder SetOverflowAction(TextOverflowAction overflowAction)
        {
            InitStyle();
            StyleBuilder.SetParagraphTextOverflowAction(overflowAction);
            return this;
        }

        private void ApplyStyle([NotNull] NewStyle style)
        {
            TableBuilder.ApplyStyleToFormatting(style, Formatting);
        }

        /// <summary>
        /// Set particular font.
        /// </summary>
        public TableCellBuilder SetFont([NotNull] FontBuilder font)
        {
            InitStyle();
            StyleBuilder.SetFont(font);
            return this;
        }
        
        /// <summary>
        /// Set cell background color.
        /// </summary>
        public TableCellBuilder SetBackColor(Color color)
        {
            InitStyle();
            StyleBuilder.SetBackColor(color);
            return this;
        }

        /// <summary>
        /// Set cell border color.
        /// </summary>
        public TableCellBuilder SetBorderColor(Color color)
        {
            SetBorderColor(color, color, color, color);
            return this;
        }

        /// <summary>
        /// Sets border colors for the left, top, right and bottom sides.
        /// </summary>
        public TableCellBuilder SetBorderColor(Color colorLeft, Color colorTop, Color colorRight, Color colorBottom)
        {
            InitStyle();
            // Each side keeps its current width and stroke, and only the colour changes.
            StyleBuilder.SetBorderLeft(StyleBuilder.GetBorder().Left.Width, StyleBuilder.GetBorder().Left.Stroke, colorLeft);
            StyleBuilder.SetBorderTop(StyleBuilder.GetBorder().Top.Width, StyleBuilder.GetBorder().Top.Stroke, colorTop);
            StyleBuilder.SetBorderRight(StyleBuilder.GetBorder().Right.Width, StyleBuilder.GetBorder().Right.Stroke, colorRight);
            StyleBuilder.SetBorderBottom(StyleBuilder.GetBorder().Bottom.Width, StyleBuilder.GetBorder().Bottom.Stroke, colorBottom);
            return this;
        }

        /// <summary>
        /// Sets border with (same value for all 4 sides).
        /// </summary>
        public TableCellBuilder SetBorderWidth(float width)
        {
            SetBorderWidth(width, width, width, width);
            return this;
        }

        /// <summary>
        /// Sets border width different for all 4 sides.
        /// </summary>
        public TableCellBuilder SetBorderWidth(float widthLeft, float widthTop, float widthRight, float widthBottom)
        {
            InitStyle();
            // Each side keeps its current stroke and colour, and only the width changes.
            StyleBuilder.SetBorderLeft(widthLeft, StyleBuilder.GetBorder().Left.Stroke, StyleBuilder.GetBorder().Left.Color);
            StyleBuilder.SetBorderTop(widthTop,StyleBuilder.GetBorder().Top.Stroke, StyleBuilder.GetBorder().Top.Color);
            StyleBuilder.SetBorderRight(widthRight, StyleBuilder.GetBorder().Right.Stroke, StyleBuilder.GetBorder().Right.Color);
            StyleBuilder.SetBorderBottom(widthBottom, StyleBuilder.GetBorder().Bottom.Stroke, StyleBuilder.GetBorder().Bottom.Color);
            return this;
        }

        /// <summary>
        /// Sets border values.
        /// </summary>
        public TableCellBuilder SetBorder(Stroke stroke, Color color, float width)
        {
            // Each of the three calls reads the border values the previous call left behind, so
            // the stroke, width and colour for all four sides all end up as the arguments.
            SetBorderStroke(stroke);
            SetBorderWidth(width);
            SetBorderColor(color);
            return this;
        }

        /// <summary>
        /// Sets border.
        /// </summary>
        /// <param name="borderConfigure">The configuration <see cref="BorderBuilder"/></param>
        public TableCellBuilder SetBorder(Action<BorderBuilder> borderConfigure)
        {
            InitStyle();
            StyleBuilder.SetBorder(borderBuilder => borderConfigure(borderBuilder));
            return this;
        }

        /// <summary>
        /// Sets border with the same stroke and color and the default width for all 4 sides.
        /// </summary>
        public TableCellBuilder SetBorder(Stroke strokeStyle, Color color)
        {
            SetBorderStroke(strokeStyle);
            SetBorderColor(color);
            // The width is the style sheet default, so any width set earlier on this cell is
            // overwritten.
            SetBorderWidth(StyleSheet.DefaultBorderWidth);
            return this;
        }

        /// <summary>
        /// Sets border.
        /// </summary>
        public TableCellBuilder SetBorder(Stroke strokeStyle = Stroke.Solid)
        {
            SetBorderStroke(strokeStyle);
            SetBorderWidth(StyleSheet.DefaultBorderWidth);
            SetBorderColor(StyleSheet.DefaultBorderEnabledColor);
            return this;
        }

        /// <summary>
        /// Sets the same stroke for all 4 sides.
        /// </summary>
        public TableCellBuilder SetBorderStroke(Stroke stroke)
        {
            SetBorderStroke(stroke, stroke, stroke, stroke);
            return this;

        }

        /// <summary>
        /// Sets 4-side stroke to 4 different Stroke values.
        /// </summary>
        public TableCellBuilder SetBorderStroke(Stroke strokeLeft, Stroke strokeTop, Stroke strokeRight, Stroke strokeBottom)
        {
            InitStyle();
            // Each side keeps its current width and colour, and only the stroke changes.
            StyleBuilder.SetBorderLeft(StyleBuilder.GetBorder().Left.Width, strokeLeft, StyleBuilder.GetBorder().Left.Color);
            StyleBuilder.SetBorderTop(StyleBuilder.GetBorder().Top.Width, strokeTop, StyleBuilder.GetBorder().Top.Color);
            StyleBuilder.SetBorderRight(StyleBuilder.GetBorder().Right.Width, strokeRight, StyleBuilder.GetBorder().Right.Color);
            StyleBuilder.SetBorderBottom(StyleBuilder.GetBorder().Bottom.Width, strokeBottom, StyleBuilder.GetBorder().Bottom.Color);
            return this;
        }

        /// <summary>
        /// Sets a styile for entire cell.
        /// </summary>
        /// <param name="styleBuilder">The style builder <see cref="StyleBuilder"/></param>
        public TableCellBuilder SetParagraphStyle(StyleBuilder styleBuilder)
        {
            // A style that has no parent is given the cell style as its parent. This happens only
            // if the cell style already exists, so style setters called afterwards do not create
            // that link.
            if (styleBuilder.HasParentStyle == false && StyleBuilder != null)
            {
                styleBuilder.SetParentStyle(StyleBuilder, false);
            }
            StyleSet.ParagraphStyle = styleBuilder;
            return this;
        }


        /// <summary>
        /// Sets a style for the inner table.
        /// </summary>
        public TableCellBuilder SetInnerTableStyle(StyleBuilder styleBuilder)
        {
            // The same parent rule as SetParagraphStyle, applied to nested tables.
            if (styleBuilder.HasParentStyle == false && StyleBuilder != null)
            {
                styleBuilder.SetParentStyle(StyleBuilder, false);
            }
            StyleSet.TableStyle = styleBuilder;
            return this;
        }

        internal TableCellBuilder AddContentItem<TItemBuilder, TContentItem>(Action<TItemBuilder> contentItemConfigure, TItemBuilder builder)
            where TItemBuilder : class
            where TContentItem : ContentItem
        {
            // The configure action runs right away. The item itself is only built in Build, so
            // styling that depends on the cell is resolved at that point.
            contentItemConfigure?.Invoke(builder);
            ContentBuilders.Add(builder);
            return this;
        }
       

        internal TableCellBuilder AddContentItem<TContentItem>([NotNull] TContentItem item) where TContentItem : IContentItem
        {
            if (item is Paragraph p)
            {
                 // A paragraph added as a finished item gets the cell font. When the cell has
                 // none, the table default font is used instead.
                 if (Style.Font == null)
                {
                    Style.Font = TableBuilder.DefaultFont();
                }

                 if (Style.Font != null)
                 {
                     // The paragraph is rebuilt with the font applied, so the stored item is a
                     // different instance from the one passed in.
                     p = ParagraphBuilder.FromParagraph(p).SetFont(Style.Font).Build() as Paragraph;
                 }

                 Content.Add(p);
            }
            else
            {
                Content.Add(item);
            }

            return this;
        }

        internal StyleBuilder StyleBuilder { get; private set; }
        private bool IsUserCalledSetStylePropertyMethod { get; set; }

        /// <summary>
        /// Only paddings that are present and hold a value are checked. Unset sides are not
        /// validated, and a negative side fails through Precondition.NotNegative.
        /// </summary>
        private void ValidatePaddings()
        {
            if (Formatting.PaddingLeft.HasValue)
            {
                if (Formatting.PaddingLeft.Value.HasValue())
                {
                    Precondition.NotNegative(Formatting.PaddingLeft.Value);
                }
            }
            if (Formatting.PaddingTop.HasValue)
            {
                if (Formatting.PaddingTop.Value.HasValue())
                {
                    Precondition.NotNegative(Formatting.PaddingTop.Value);
                }
            }
            if (Formatting.PaddingRight.HasValue)
            {
                if (Formatting.PaddingRight.Value.HasValue())
                {
                    Precondition.NotNegative(Formatting.PaddingRight.Value);
                }
            }
            if (Formatting.PaddingBottom.HasValue)
            {
                if (Formatting.PaddingBottom.Value.HasValue())
                {
                    Precondition.NotNegative(Formatting.PaddingBottom.Value);
                }
            }
        }

        [NotNull]
        internal TableCell Build()
        {
            // Paddings are checked before anything is built, so a negative value fails without
            // turning any content builders into items.
            ValidatePaddings();
            // A cell that never called a style setter falls back to the table default here. If the
            // table has none, the style sheet default is used.
            if (StyleBuilder == null)
            {
                StyleBuilder = DefaultStyleFromTable ?? StyleSheet.DefaultTableStyleBuilder(null);
            }
            // The cell style is copied into Formatting before the loop. The content branches below
            // read Style, which is derived from Formatting, for example to get the horizontal
            // alignment.
            ApplyStyle(StyleBuilder.BuildForTable());
            foreach (var builder in ContentBuilders)
            {
              
                if (builder is ParagraphBuilder paragraphBuilder)
                {
                    // A paragraph style set with SetParagraphStyle takes priority over the cell
                    // style.
                    StyleBuilder style = StyleSet.ParagraphStyle ?? StyleBuilder;
                    if (paragraphBuilder.StyleBuilder == null)
                    {
                        // The paragraph gets a copy of the cell style, so the cell's own style is
                        // not changed. The background is inherited so it does not paint over the
                        // cell. The border is reset to defaults so paragraphs do not repeat the
                        // cell border.
                        paragraphBuilder.ApplyStyleFromTableCellBuild(style.Clone()
                            .SetBackColor(Inherit.Parent)
                            .SetBorder(StyleSheet.DefaultBorderWidth, StyleSheet.DefaultBorderStroke, StyleSheet.DefaultBorderColor)
                            .SetBorder(Inherit.Default));
                    }
                    else
                    {
                        // A paragraph with its own style gets only the cell's horizontal
                        // alignment, and only if it set none itself.
                        if (style.HorizontalAlignment.HasValue)
                        {
                            if (!paragraphBuilder.StyleBuilder.HorizontalAlignment.HasValue)
                            {
                                paragraphBuilder.StyleBuilder.SetHorizontalAlignment(style.HorizontalAlignment.Value);
                            }
                        }
                        
                        // Only styles the paragraph created automatically are linked to the cell
                        // style. A style the user applied explicitly keeps its own parent.
                        if (paragraphBuilder.IsAutomaticallyInitializedStyle)
                        {
                            paragraphBuilder.StyleBuilder.SetParentStyle(style, false).SetBackColor(Inherit.Parent).SetBorder(Inherit.Default);
                        }
                    }
                }
                else if (builder is ImageBuilder imageBuilder)
                {
                    // Without a dedicated image style, a style derived from the cell style is
                    // used, with background and border inherited.
                    StyleBuilder style = StyleSet.ImageStyle ?? Builder.StyleBuilder.New(StyleBuilder).SetBackColor(Inherit.Parent).SetBorder(Inherit.Parent);
                    if (imageBuilder.Style == null)
                    {
                        imageBuilder.ApplyStyle(style.Clone(), false);
                    }
                    else
                    {
                        // An image that already has a style is given this style as its parent,
                        // with true as the second argument, unlike the paragraph and table
                        // branches which pass false.
                        imageBuilder.Style.SetParentStyle(style, true);
                    }

                    // The image takes the cell's horizontal alignment only when it has none of its
                    // own.
                    if (imageBuilder.GetHorizontalAlignment() == null)
                    {
                        if (Style.HorizontalAlignment != null)
                        {
                            imageBuilder.SetAlignment((HorizontalAlignment) Style.HorizontalAlignment);
                        }
                    }
                }
                else if (builder is TableBuilder tableBuilder)
                {
                    // A style set with SetInnerTableStyle takes priority over the cell style for
                    // nested tables.
                    StyleBuilder style = StyleSet.TableStyle ?? StyleBuilder;
                    if (tableBuilder._tableStyleBuilder == null)
                    {
                        // The border and background inheritance are set on the style instance
                        // itself, not on a clone, before it is given to the nested table.
                        tableBuilder.ApplyStyle(style.SetBorder(Inherit.Parent).SetBackColor(Inherit.Parent), false);
                    }
                    else
                    {
                        // Only an automatically created table style is linked to the cell style.
                        // An explicit one is left as is.
                        if (tableBuilder.IsAutomaticallyInitializedTableStyle)
                        {
                            tableBuilder._tableStyleBuilder.SetParentStyle(style, false);
                        }
                    }
                }
                // Built items are added after any items already added directly, so direct items
                // come first in the cell.
                Content.Add(BuilderUtils.Build<IContentItem>(builder));
            }
            // Builders are dropped once built, so a second Build does not add their items again.
            // Content itself is kept.
            ContentBuilders.Clear();
            // The final paddings come from Formatting, so values set with SetPadding take priority
            // over what the style wrote.
            Style.Padding = Formatting.GetPaddings();
            return new TableCell(Content, RowIndex, CellIndex, ColSpan, RowSpan, Style, Tag, Column, Row);
        }
    }
}
