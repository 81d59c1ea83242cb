using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using System;
using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Builder
{
	/// <summary>
	/// Allows building a row to be added into a table
	/// </summary>
	public sealed class TableRowBuilder
	{
		internal StyleBuilder StyleBuilder;

		internal List<TableCellBuilder> CellsBuilder { get; } = new List<TableCellBuilder>();
		internal List<TableCell> Cells { get; } = new List<TableCell>();
		internal TableCellFormatting Formatting { get; set; } = new TableCellFormatting();
		public TableRowType RowType { get; private set; } = TableRowType.Content;

		private TableRowBuilder()
		{
		}

		/// <summary>
		/// Copies the row's cells list by reference, so cells added later in Build go into the same
		/// list the source row holds.
		/// </summary>
		private TableRowBuilder(TableRow row)
		{
			Cells = row.Cells;
			MinHeight = row.MinHeight;
			Height = row.Height;
			Index = row.Index;
			Table = row.Table;
			RowType = row.RowType;
			Tag = row.Tag;
		}

		//Converting to other Builders
		/// <summary>
		/// Creates a new table row builder instance
		/// </summary>
		/// <returns></returns>
		public static TableRowBuilder New() => new TableRowBuilder();

		/// <summary>
		/// Wraps an already built row so it can be edited again; the new builder starts with no
		/// pending cell builders.
		/// </summary>
		internal static TableRowBuilder FromRow(TableRow row) => new TableRowBuilder(row);

		/// <summary>
		/// Converts this table row builder to the section builder.
		/// 
		/// If the table row is a part of a table builder then it will return a section builder that the parent table builder supports.
		/// If the table row is not a part of any table builder then it will return a new section builder with the default parameters 
		/// </summary>
		/// <returns></returns>
		public SectionBuilder ToSection() => ToTable().ToSection();

		/// <summary>
		/// Converts this table row builder to the repeating area builder.
		/// 
		/// If the table row is a part of a table builder then it will return a area builder that the parent table builder supports.
		/// If the table row is not a part of any table builder then it will return a new area builder with the default parameters 
		/// </summary>
		/// <returns></returns>
		public RepeatingAreaBuilder ToArea() => ToTable().ToArea();

		/// <summary>
		/// Converts this table row builder to the table builder.
		/// 
		/// If the table row is a part of a table builder then it will return that table builder.
		/// If the table row is not a part of any table builder then it will return UnableToChangeFluentContextException
		/// </summary>
		/// <returns></returns>
		public TableBuilder ToTable() => TableBuilder ?? throw new UnableToChangeFluentContextException("table", "this table row does not have a parent table yet");

		/// <summary>
		/// Converts this table row builder to the document builder.
		/// 
		/// If the table row is a part of a table builder then it will return a section builder that is a part of the parent table builder holding this section.
		/// of the DocumentBuilder that holds the section that holds the table that the table row holds
		/// If the table row is not a part of any table builder then it will return a new section builder with the default parameters and then a document builder of the section builder 
		/// </summary>
		/// <returns></returns>
		public DocumentBuilder ToDocument() => ToSection().ToDocument();

		/// <summary>
		/// Applies the specified style to this row
		/// </summary>
		/// <param name="style"></param>
		/// <returns></returns>
		public TableRowBuilder ApplyStyle(StyleBuilder style)
		{
			// Stores the given builder itself, so later row styling calls also change that style
			// object.
			StyleBuilder = style;
			return this;
		}

		/// <summary>
		/// Initiates a style builder from the shared styles of the table, if needed
		/// </summary>
		private void InitStyle()
		{
			// Only the first styling call creates the style; later calls keep editing the same
			// StyleBuilder, and a style set through ApplyStyle is never replaced.
			if (StyleBuilder == null)
			{
				// Needs a parent table builder; on a row not yet added to a table this throws a
				// null reference.
				TableBuilder.InitStyle();

				// The row style starts from the table's shared style, so table settings apply
				// unless the row overrides them.
				StyleBuilder = StyleBuilder.New(TableBuilder._tableStyleBuilder);
			}
		}

		internal TableCellStyle CellsStyle => TableBuilder.FromTableCellFormattingToCellStyle(Formatting);

		private XUnit MinHeight { get; set; }
		private XUnit Height { get; set; }
		public int Index { get; private set; }

		internal void SetIndex(int i) => Index = i;
		
		private Table Table { get; set; }
		internal TableBuilder TableBuilder { get; set; }
		private object Tag { get; set; }

		public TableRowBuilder SetRowIndex(int i)
		{
			Index = i;
			return this;
		}

		public TableRowBuilder SetRowType(TableRowType rowType)
		{
			RowType = rowType;
			return this;
		}

		public TableRowBuilder SetMinHeight(XUnit minHeight)
		{
			MinHeight = minHeight;
			return this;
		}

		public TableRowBuilder SetHeight(XUnit height)
		{
			Height = height;
			return this;
		}

		/// <summary>
		/// Returns a clone so callers can change the result without touching the style derived from
		/// the row formatting.
		/// </summary>
		internal TableCellStyle GetCellsStyle() => CellsStyle.Clone();

		internal TableRowBuilder SetTable(Table table)
		{
			Table = table;
			return this;
		}
		
		internal IReadOnlyList<TableCellBuilder> GetCellBuilders() => CellsBuilder.AsReadOnly();

		internal TableRowBuilder AddCellToRow(out TableCellBuilder builder, string text = "", int colSpan = 0, int rowSpan = 0, Action<TableCellBuilder> cellConfigure = null)
		{
			builder = TableCellBuilder.New();
			builder.SetParent(this);
			// Each cell's default style inherits background and all four borders from its parent
			// instead of taking them from the content row style.
			builder.DefaultStyleFromTable = StyleBuilder.New(TableBuilder.TableContentRowStyleBuilder)
				.SetBackColor(Inherit.Parent)
				.SetBorderLeft(Inherit.Parent)
				.SetBorderTop(Inherit.Parent)
				.SetBorderRight(Inherit.Parent)
				.SetBorderBottom(Inherit.Parent);



			// Both cell overloads need TableBuilder to be set before a cell is added, and they
			// keep a reference to the row style as it is now; a null here is not replaced later
			// when InitStyle creates one.
			builder.RowStyle = StyleBuilder;
			builder.SetRowIndex(Index);
			builder.SetColSpan(colSpan);
			builder.SetRowSpan(rowSpan);
			if (!string.IsNullOrEmpty(text))
			{
				builder.AddParagraph(text);
			}
			cellConfigure?.Invoke(builder);
			CellsBuilder.Add(builder);
			return this;
		}

		/// <summary>
		/// Same as the overload above, but the caller supplies the cell builder, so a cell with
		/// existing content keeps it and gets any text added after it.
		/// </summary>
		internal TableRowBuilder AddCellToRow(TableCellBuilder builder, string text = "", int colSpan = 0, int rowSpan = 0, Action<TableCellBuilder> cellConfigure = null)
		{
			builder.DefaultStyleFromTable = StyleBuilder.New(TableBuilder.TableContentRowStyleBuilder)
				.SetBackColor(Inherit.Parent)
				.SetBorderLeft(Inherit.Parent)
				.SetBorderTop(Inherit.Parent)
				.SetBorderRight(Inherit.Parent)
				.SetBorderBottom(Inherit.Parent);
			builder.SetParent(this);
			builder.RowStyle = StyleBuilder;
			builder.SetRowIndex(Index);
			builder.SetColSpan(colSpan);
			builder.SetRowSpan(rowSpan);
			if (!string.IsNullOrEmpty(text))
			{
				builder.AddParagraph(text);
			}
			cellConfigure?.Invoke(builder);
			CellsBuilder.Add(builder);
			return this;
		}

		/// <summary>
		/// Sets the horizontal alignment of the row's text.
		/// </summary>
		/// <param name="horizontalAlignment">Alignment state to be set.</param>
		public TableRowBuilder SetHorizontalAlignment(HorizontalAlignment horizontalAlignment)
		{
			InitStyle();
			StyleBuilder.SetHorizontalAlignment(horizontalAlignment);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's border.
		/// </summary>
		/// <param name="stroke">Stroke variant to be set.</param>
		/// <param name="color">Color of the border.</param>
		/// <param name="width">Width of the border.</param>
		public TableRowBuilder SetBorder(Stroke stroke, Color color, float width)
		{
			// Stroke is set before width and color so each later setter works on a style that
			// already exists.
			SetBorderStroke(stroke);
			SetBorderWidth(width);
			SetBorderColor(color);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's border.
		/// </summary>
		/// <param name="strokeStyle">Stroke variant to be set.</param>
		/// <param name="color">Color of the border.</param>
		public TableRowBuilder SetBorder(Stroke strokeStyle, Color color)
		{
			SetBorderStroke(strokeStyle);
			SetBorderColor(color);
			// Without a width the default border width is applied, replacing any width set
			// earlier.
			SetBorderWidth(StyleSheet.DefaultBorderWidth);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's border.
		/// </summary>
		/// <param name="strokeStyle">Stroke variant to be set.</param>
		public TableRowBuilder SetBorder(Stroke strokeStyle = Stroke.Solid)
		{
			SetBorderStroke(strokeStyle);
			SetBorderWidth(StyleSheet.DefaultBorderWidth);
			SetBorderColor(StyleSheet.DefaultBorderEnabledColor);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's border.
		/// </summary>
		/// <param name="configure">Lets you set a direction of borders</param>
		public TableRowBuilder SetBorder(Action<BorderBuilder> configure)
		{
			InitStyle();
			// The callback starts from the current border, so sides it leaves alone keep their
			// values.
			var borderBuilder = BorderBuilder.FromBorder(StyleBuilder.GetBorder());
			configure(borderBuilder);
			var border = borderBuilder.Build();
			StyleBuilder.SetBorderLeft(border.Left);
			StyleBuilder.SetBorderTop(border.Top);
			StyleBuilder.SetBorderRight(border.Right);
			StyleBuilder.SetBorderBottom(border.Bottom);
			return this;
		}

		public TableRowBuilder SetBorder(BorderBuilder borderBuilder)
		{
			InitStyle();
			var border = borderBuilder.Build();
			StyleBuilder.SetBorderLeft(border.Left);
			StyleBuilder.SetBorderTop(border.Top);
			StyleBuilder.SetBorderRight(border.Right);
			StyleBuilder.SetBorderBottom(border.Bottom);
			return this;
		}

		/// <summary>
		/// Sets the font of the row's text.
		/// </summary>
		/// <param name="configure">Lets you set a font</param>
		public TableRowBuilder SetFont(Action<FontBuilder> configure)
		{
			InitStyle();
			var fontBuilder = FontBuilder.FromFont(StyleBuilder.GetFont());
			configure(fontBuilder);
			StyleBuilder.SetFont(fontBuilder);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's strikethrough lines.
		/// </summary>
		/// <param name="stroke">Stroke variant to be set.</param>
		/// <param name="color">Color of the strikethrough lines.</param>
		/// <param name="isWholeCell">If true - sets a strikethrough for the whole cell. Sets the strikethrough to paragraph's text's only otherwise</param>
		public TableRowBuilder SetStrikethrough(Stroke stroke, Color color, bool isWholeCell = true)
		{
			InitStyle();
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
		/// Sets the row's text strikethrough.
		/// </summary>
		public TableRowBuilder SetStrikethrough()
		{
			InitStyle();
			// Only turns on a solid strikethrough when none is set, so an explicit stroke is never
			// overwritten.
			if (StyleBuilder.GetFont().Strikethrough == Stroke.None)
			{
				StyleBuilder.SetFontStrikethrough(Stroke.Solid);
			}

			return this;
		}

		/// <summary>
		/// Sets the style of the row's text strikethrough lines.
		/// </summary>
		/// <param name="stroke">Stroke variant to be set.</param>
		public TableRowBuilder SetStrikethroughStroke(Stroke stroke)
		{
			InitStyle();
			StyleBuilder.SetFontStrikethrough(stroke);
			return this;
		}

		/// <summary>
		/// Sets the color of the row's text strikethrough lines.
		/// </summary>
		/// <param name="color">Color of the strikethrough lines.</param>
		public TableRowBuilder SetStrikethroughColor(Color color)
		{
			InitStyle();
			StyleBuilder.SetFontStrikethrough(color);
			return this;
		}

		/// <summary>
		/// Always styles the text and not the whole cell, whatever isWholeCell says.
		/// </summary>
		private TableRowBuilder SetStrikethroughInternal(bool isWholeCell, Color? strikethroughColor, Stroke strikethroughStyle)
		{
			InitStyle();
			if (strikethroughColor.HasValue)
			{
				StyleBuilder.SetFontStrikethrough(strikethroughStyle, strikethroughColor.Value);
			}
			else
			{
				StyleBuilder.SetFontStrikethrough(strikethroughStyle);
			}

			return this;
		}

		/// <summary>
		/// Writer should do something about text that overflow
		/// </summary>
		/// <param name="action">Text action variant to be set.</param>
		public TableRowBuilder SetTextOverflowAction(TextOverflowAction action)
		{
			InitStyle();
			StyleBuilder.SetParagraphTextOverflowAction(action);
			return this;
		}

		/// <summary>
		/// Sets the vertical alignment of the row's text.
		/// </summary>
		/// <param name="alignment">Alignment state to be set.</param>
		public TableRowBuilder SetVerticalAlignment(VerticalAlignment alignment)
		{
			InitStyle();
			StyleBuilder.SetVerticalAlignment(alignment);
			return this;
		}

		public TableRowBuilder SetTag(object tag)
		{
			Tag = tag;
			return this;
		}

		public object GetTag() => Tag;

		/// <summary>
		/// Sets the row's text italic
		/// </summary>
		/// <param name="isItalic">If false - the text is not italic. True otherwise</param>
		public TableRowBuilder SetItalic(bool isItalic = true)
		{
			InitStyle();
			StyleBuilder.SetFontItalic(isItalic);
			return this;
		}

		/// <summary>
		/// Sets the size of the row's text.
		/// </summary>
		/// <param name="size">Font size.</param>
		public TableRowBuilder SetFontSize(float size)
		{
			InitStyle();
			StyleBuilder.SetFontSize(size);
			return this;
		}

		/// <summary>
		/// Sets the color of the row's text.
		/// </summary>
		/// <param name="color">Font color</param>
		public TableRowBuilder SetFontColor(Color color)
		{
			InitStyle();
			StyleBuilder.SetFontColor(color);
			return this;
		}

		/// <summary>
		/// Sets the name of the row's font.
		/// </summary>
		/// <param name="name">Font's name</param>
		public TableRowBuilder SetFontName(string name)
		{
			InitStyle();
			StyleBuilder.SetFontName(name);
			return this;
		}	

		/// <summary>
		/// Sets the text's bold property
		/// </summary>
		/// <param name="isBold">Sets the state of the text bold property</param>
		public TableRowBuilder SetBold(bool isBold = true)
		{
			InitStyle();
			StyleBuilder.SetFontBold(isBold);
			return this;
		}

		/// <summary>
		/// Sets the text's oblique property
		/// </summary>
		/// <param name="isOblique">Sets the state of the text oblique property</param>
		public TableRowBuilder SetOblique(bool isOblique = true)
		{
			InitStyle();
			StyleBuilder.SetFontOblique(isOblique);
			return this;
		}

		/// <summary>
		/// Sets the underline of the row's text.
		/// </summary>
		/// <param name="stroke">Stroke variant to be set.</param>
		/// <param name="color">Color of the underline.</param>
		public TableRowBuilder SetUnderline(Stroke stroke, Color color)
		{
			InitStyle();
			StyleBuilder.SetFontUnderline(stroke, color);
			return this;
		}

		/// <summary>
		/// Sets the underline of the row's text.
		/// </summary>
		public TableRowBuilder SetUnderline()
		{
			InitStyle();
			StyleBuilder.SetFontUnderline(Stroke.Solid);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's text's underline lines.
		/// </summary>
		/// <param name="stroke">Stroke variant to be set.</param>
		public TableRowBuilder SetUnderlineStroke(Stroke stroke)
		{
			InitStyle();
			StyleBuilder.SetFontUnderline(stroke);
			return this;
		}

		/// <summary>
		/// Sets the color of the row's text's underline lines.
		/// </summary>
		/// <param name="color">Color of the underline lines.</param>
		public TableRowBuilder SetUnderlineColor(Color color)
		{
			InitStyle();
			StyleBuilder.SetFontUnderline(color);
			return this;
		}

		/// <summary>
		/// Sets the font of the row's text.
		/// </summary>
		/// <param name="font">FontBuilder</param>
		public TableRowBuilder SetFont(FontBuilder font)
		{
			InitStyle();
			StyleBuilder.SetFont(font);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's border.
		/// </summary>
		/// <param name="stroke">Stroke variant to be set.</param>
		public TableRowBuilder SetBorderStroke(Stroke stroke)
		{
			InitStyle();
			StyleBuilder.SetBorderStroke(stroke);
			return this;
		}

		/// <summary>
		/// Sets the style of the row's border.
		/// </summary>
		/// <param name="strokeLeft">Left stroke variant to be set.</param>
		/// <param name="strokeTop">Top stroke variant to be set.</param>
		/// <param name="strokeRight">Right stroke variant to be set.</param>
		/// <param name="strokeBottom">Bottom stroke variant to be set.</param>
		public TableRowBuilder SetBorderStroke(Stroke strokeLeft, Stroke strokeTop, Stroke strokeRight, Stroke strokeBottom)
		{
			InitStyle();
			StyleBuilder.SetBorderLeftStroke(strokeLeft);
			StyleBuilder.SetBorderTopStroke(strokeTop);
			StyleBuilder.SetBorderRightStroke(strokeRight);
			StyleBuilder.SetBorderBottomStroke(strokeBottom);
			return this;
		}

		/// <summary>
		/// Sets the width of the row's border.
		/// </summary>
		/// <param name="width">Border's width.</param>
		public TableRowBuilder SetBorderWidth(XUnit width)
		{
			InitStyle();
			StyleBuilder.SetBorderWidth(width);
			return this;
		}

		/// <summary>
		/// Sets the width of the row's border.
		/// </summary>
		/// <param name="widthLeft">Border width on the left.</param>
		/// <param name="widthTop">Border width on the top.</param>
		/// <param name="widthRight">Border width on the right.</param>
		/// <param name="widthBottom">Border width on the bottom.</param>
		public TableRowBuilder SetBorderWidth(float widthLeft, float widthTop, float widthRight, float widthBottom)
		{
			InitStyle();
			// Each side keeps its current stroke and color; only the width changes.
			StyleBuilder.SetBorderLeft(widthLeft, StyleBuilder.GetBorder().Left.Stroke, StyleBuilder.GetBorder().Left.Color);
			StyleBuilder.SetBorderTop(widthTop, StyleBuilder.GetBorder().Top.Stroke, StyleBuilder.GetBorder().Top.Color);
			StyleBuilder.SetBorderRight(widthRight, StyleBuilder.GetBorder().Right.Stroke, StyleBuilder.GetBorder().Right.Color);
			StyleBuilder.SetBorderBottom(widthBottom, StyleBuilder.GetBorder().Bottom.Stroke, StyleBuilder.GetBorder().Bottom.Color);
			return this;
		}
		/// <summary>
		/// Sets the color of the row's border.
		/// </summary>
		/// <param name="color">Border's color.</param>
		public TableRowBuilder SetBorderColor(Color color)
		{
			InitStyle();
			StyleBuilder.SetBorderColor(color);
			return this;
		}

		/// <summary>
		/// Sets the color of the row's border.
		/// </summary>
		/// <param name="colorLeft">Border's color on the left.</param>
		/// <param name="colorTop">Border's color on the top.</param>
		/// <param name="colorRight">Border's color on the right.</param>
		/// <param name="colorBottom">Border's color on the bottom.</param>
		public TableRowBuilder SetBorderColor(Color colorLeft, Color colorTop, Color colorRight, Color colorBottom)
		{
			InitStyle();			
			// Each side keeps its current width and stroke; only the color changes.
			StyleBuilder.SetBorderLeft(StyleBuilder.GetBorder().Left.Width, StyleBuilder.GetBorder().Left.Stroke, colorLeft);
			StyleBuilder.SetBorderTop(StyleBuilder.GetBorder().Top.Width, StyleBuilder.GetBorder().Top.Stroke, colorTop);
			StyleBuilder.SetBorderRight(StyleBuilder.GetBorder().Right.Width, StyleBuilder.GetBorder().Right.Stroke, colorRight);
			StyleBuilder.SetBorderBottom(StyleBuilder.GetBorder().Bottom.Width, StyleBuilder.GetBorder().Bottom.Stroke, colorBottom);
			return this;
		}

		/// <summary>
		/// Sets the color of the row's background.
		/// </summary>
		/// <param name="color">Color of the row's background.</param>
		public TableRowBuilder SetBackColor(Color color)
		{
			InitStyle();
			StyleBuilder.SetBackColor(color);
			return this;
		}

		/// <summary>
		/// Build empties the pending cell builders, so a second call adds no new cells; cells
		/// already built stay in Cells.
		/// </summary>
		internal TableRow Build()
		{

			foreach (var cell in CellsBuilder)
			{
				// A cell without its own style takes the row style directly; a cell with one gets
				// the row style as parent but keeps its own background inheritance.
				if (StyleBuilder != null)
				{
					if (cell.StyleBuilder == null)
					{
						cell.ApplyStyle(StyleBuilder);
					}
					else
					{
						cell.StyleBuilder
							.SetParentStyle(StyleBuilder, false)
							.SetBackColor(Inherit.Parent);
					}
				}

				// Merges with the table's style set, so this also needs a parent table builder.
				cell.StyleSet = StyleSet.MergeStyleSet(cell.StyleSet, TableBuilder.GetStyleSetFromParent());

				Cells.Add(cell.Build());
			}
			CellsBuilder.Clear();
			// The row is created after all cells are built so each cell can point back to it.
			var row = new TableRow(Cells, MinHeight, Height, Index, Table, RowType, Tag);
			foreach (var cell in Cells)
			{
				// IndexOf finds the first equal entry, so the same cell added twice would get the
				// first position both times.
				cell.CellIndex = Cells.IndexOf(cell);
				cell.Row = row;
			}
			return row;
		}
	}
}
