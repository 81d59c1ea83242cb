/*
 * Collects the pieces of a table through fluent calls and turns them into a Table content item
 * when Build runs. Styling is layered: a table style builder sits at the top, and the content,
 * alternate, header and footer row style builders are created lazily by the Init methods and
 * re-parented to it during Build, while parallel formatting objects receive the resolved values.
 * Columns and rows are kept as pending builders, either added by hand or generated by reflection
 * over a data source. Build turns the columns into TableColumn objects plus an optional header
 * row, then builds and styles the pending rows. It then derives the width, checks percentage
 * widths and multipage spread counts, creates the Table and links every row back to it. A
 * whole-table style has to be applied before any table formatting, and each row style builder can
 * be set only while its slot is still empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Internal;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Reflection;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using TableCellStyle = Zalsatix.PDFFlow.Models.Content.TableCellStyle;
using TableStyle = Zalsatix.PDFFlow.Models.Content.TableStyle;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Holds every pending setting for one table; the public setters return the same instance so
    /// calls can be chained, and nothing is laid out until the internal Build call creates the
    /// Table.
    /// </summary>
    public sealed class TableBuilder
    {
        /// <summary>
        /// Parent that created this builder: a SectionBuilder, RepeatingAreaBuilder or
        /// TableCellBuilder, or null when created without one. ToSection, ToArea and ToCell switch
        /// on its runtime type, and InitStyle and GetStyleSetFromParent read styles through it.
        /// </summary>
        private readonly object _builderContainer;
        /// <summary>
        /// Set only by the constructors that register with a section; Build takes its style factory
        /// from here first, and LoadFromDataSource uses its page to size the table.
        /// </summary>
        private readonly SectionBuilder _sectionBuilder;
        /// <summary>
        /// Set only by the constructors that register with a repeating area; Build consults its
        /// style factory when no section is set.
        /// </summary>
        private readonly RepeatingAreaBuilder _areaBuilder;

        /// <summary>
        /// Chosen inside Build from the section, then the area, otherwise a default factory, and
        /// used to produce the final table formatting.
        /// </summary>
        private StyleFactory _styleFactory;

        /// <summary>
        /// Top of the style chain; it stays null until ApplyStyle stores one or InitStyle creates a
        /// default, and the row style builders are parented to it in Build.
        /// </summary>
        internal StyleBuilder _tableStyleBuilder = null;
        /// <summary>
        /// Content row style; every content-row setter fills it through InitContentRowStyle, after
        /// which SetContentRowStyle throws because the slot is no longer empty.
        /// </summary>
        internal StyleBuilder _tableContentRowStyleBuilder = null;
        /// <summary>
        /// Alternate row style; when still null at Build it becomes a clone of the content row
        /// style, otherwise it is parented to that style.
        /// </summary>
        private StyleBuilder _tableAltRowStyleBuilder;
        /// <summary>
        /// Header row style; InitHeaderRowStyle parents a default to the table style, and Build
        /// re-parents it to the table style in every case.
        /// </summary>
        internal StyleBuilder _tableHeaderRowStyleBuilder = null;
        /// <summary>
        /// Footer row style; its default is created without a parent and Build attaches it to the
        /// table style afterwards.
        /// </summary>
        internal StyleBuilder _tableFooterRowStyleBuilder = null;

        internal StyleApplierType StyleApplierType => StyleApplierType.Table;

        /// <summary>
        /// Explicit table-level values such as margins, alignment and back color; Build copies
        /// borders into it and then replaces it with the result of GenerateFinalFormatting.
        /// </summary>
        private TableFormatting _tableFormatting = new TableFormatting();
        /// <summary>
        /// Alternate row values; the constructor leaves only padding and overflow set, the
        /// SetAltRow value setters write here directly, and ApplyAltRowStyle fills the remaining
        /// unset fields during Build.
        /// </summary>
        private TableCellFormatting _tableAltRowFormatting = new TableCellFormatting();
        /// <summary>
        /// Header and footer formatting start empty; Build copies the resolved header borders into
        /// the header one, and ApplyHeaderRowStyle or ApplyFooterRowStyle fills the fields still
        /// unset.
        /// </summary>
        private TableCellFormatting _tableHeaderRowFormatting = new TableCellFormatting();
        private TableCellFormatting _tableFooterRowFormatting = new TableCellFormatting();

        /// <summary>
        /// Rows waiting to be built; BuildRows drains it into Rows, HeaderRows or FooterRows by row
        /// type and then clears it.
        /// </summary>
        private IList<TableRowBuilder> RowsBuilder { get; } = new List<TableRowBuilder>();
        /// <summary>
        /// Column builders in display order; BuildColumns gives each one the index it takes in
        /// Columns.
        /// </summary>
        private IList<TableColumnBuilder> ColumnsBuilder { get; } = new List<TableColumnBuilder>();
        /// <summary>
        /// Built rows and columns that end up in the Table; the Table-copying constructor replaces
        /// these with the source table's own list objects.
        /// </summary>
        private IList<TableRow> HeaderRows { get; } = new List<TableRow>();
        private IList<TableRow> FooterRows { get; } = new List<TableRow>();
        /// <summary>
        /// Headers are shown unless turned off; the value is passed unchanged to the Table.
        /// </summary>
        private bool ShowHeaders { get; set; } = true;
        private bool PartialTableBorders { get; set; } = true;
        private IList<TableColumn> Columns { get; } = new List<TableColumn>();
        private IList<TableRow> Rows { get; } = new List<TableRow>();
        private bool RepeatHeaders { get; set; }
        private bool AutomaticMultipageSpreadMode { get; set; }
        private string TableName { get; set; }
        private XUnit Width { get; set; }
        private XUnit Height { get; set; }
        /// <summary>
        /// Column counts per page for a manual multipage spread, in page order; null means no
        /// manual spread. SetMultipageSpread requires at least two entries, and
        /// ValidateTableColumnsWidth checks them against the built columns.
        /// </summary>
        private IList<uint> MultipageSpreadColumnsPerPage { get; set; }
        /// <summary>
        /// Handler for cell formatting; OnCellFormatting calls it for image cells created from a
        /// data source, and Build hands it to the Table as well.
        /// </summary>
        private Action<TableCellFormattingArgs> CellFormating { get; set; }
        private Action<TableColumn> ColumnCreated { get; set; }
        private Action<TableCell> CellAdded { get; set; }
        /// <summary>
        /// Called by BuildRows for each pending row before its cells are styled, so a handler can
        /// still change the row.
        /// </summary>
        private Action<TableRowBuilder> RowAdded { get; set; }
        private Action<TableRowLayoutEventArgs> RowLayout { get; set; }

        /// <summary>
        /// Holds page break and keep-with-next; unset values are taken from the applied style in
        /// ApplyStyle(NewStyle), and Build falls back to the default style's values.
        /// </summary>
        internal readonly ContentItemBuilder ContentItemBuilder = new ContentItemBuilder();

        /// <summary>
        /// Builds a new TableStyle on each read; Border comes from the table style builder or, if
        /// that is null or has no border, from a default table style.
        /// </summary>
        internal TableStyle TableStyle => new TableStyle
        {
                BackColor = BackgroundColor,
                Border = Border,
                Font = _tableFormatting.GetFont(),
                HorizontalAlignment = _tableFormatting.HorizontalAlignment,
                Margin = _tableFormatting.GetMargins(),
                Padding = _tableFormatting.GetPaddings(),
                VerticalAlignment = _tableFormatting.VerticalAlignment
        };

#pragma warning disable BuilderAnalyzerCorrectMethods

        /// <summary>
        /// Maps formatting to a cell style with fallbacks: a back color of Color.None becomes null,
        /// a missing font becomes the stylesheet default, a missing minimum height becomes 0, a
        /// missing strikethrough color becomes Color.None, and unset overflow and strikethrough
        /// settings take their type defaults.
        /// </summary>
        internal static TableCellStyle FromTableCellFormattingToCellStyle(TableCellFormatting fmt)
        {
            return new TableCellStyle
            {
                    BackColor = fmt.BackColor == Color.None
                            ? null
                            : fmt.BackColor,
                    Border = fmt.GetBorder(),
                    Font = fmt.GetFont() ?? StyleSheet.DefaultFont(),
                    HorizontalAlignment = fmt.HorizontalAlignment,
                    Margin = fmt.GetMargins(),
                    Padding = fmt.GetPaddings(),
                    VerticalAlignment = fmt.VerticalAlignment,
                    Guid = fmt.Guid.Value,
                    MinHeight = fmt.MinHeight ?? 0,
                    TextOverflowAction = fmt.TextOverflowAction.GetValueOrDefault(),
                    Strikethrough = fmt.Strikethrough.GetValueOrDefault(),
                    StrikethroughColor = fmt.StrikethroughColor ?? Color.None,
                    StrikethroughStyle = fmt.StrikethroughStyle.GetValueOrDefault()
            };
        }

        /// <summary>
        /// Fixed defaults for content cells: 0.3-wide solid black borders on all four sides, white
        /// background, padding 1 on every side, top-left alignment and truncated overflow.
        /// </summary>
        internal static TableCellStyle GetDefaultContentRowCellStyle()
        {
            return new TableCellStyle
            {
                    Font = StyleSheet.DefaultFont(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Border = BorderBuilder.New()
                            .SetWidth(0.3f)
                            .SetColor(Color.Black, Color.Black, Color.Black, Color.Black)
                            .SetStroke(Stroke.Solid)
                            .Build(true),
                    BackColor = Color.White,
                    Padding = new Box(1),
                    TextOverflowAction = TextOverflowAction.Truncate
            };
        }

        internal TableCellStyle AltRowStyle => FromTableCellFormattingToCellStyle(_tableAltRowFormatting);

        /// <summary>
        /// Fixed alternate-row defaults: font from the stylesheet's default content row builder,
        /// RGBA background 1, 0.6, 0.2 with full alpha, 0.5-wide solid black borders, padding 1 on
        /// each side and truncated overflow.
        /// </summary>
        internal static TableCellStyle GetDefaultAltRowCellStyle()
        {
            return new TableCellStyle
            {
                    Font = StyleSheet.DefaultContentRowStyleBuilder(null).GetFontBuilder(),
                    BackColor = Color.FromRgba(1, 0.6, 0.2, 1),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Border = BorderBuilder.New()
                            .SetWidth(0.5f)
                            .SetColor(Color.Black, Color.Black, Color.Black, Color.Black)
                            .SetStroke(Stroke.Solid)
                            .Build(true),
                    Padding = new Box(1,1,1,1),
                    TextOverflowAction = TextOverflowAction.Truncate
            };
        }

        /// <summary>
        /// Recomputed on every read: the content row builder, or the stylesheet default when none
        /// exists, is built and copied into a fresh formatting object, then converted;
        /// _tableFormatting plays no part here.
        /// </summary>
        internal TableCellStyle ContentRowStyle
        {
            get
            {
                TableCellFormatting fmt = new TableCellFormatting();

                // With no content row builder yet, the stylesheet default is used without creating
                // one, so reading this property leaves the builder's state unchanged.
                if (_tableContentRowStyleBuilder != null)
                    ApplyStyleToFormatting(_tableContentRowStyleBuilder.Build(), fmt);
                else
                {
                    ApplyStyleToFormatting(StyleSheet.DefaultContentRowStyle(), fmt);
                }

                return FromTableCellFormattingToCellStyle(fmt);
            }
        }

        /// <summary>
        /// Read from _tableHeaderRowFormatting as it stands; Build fills it, so a read before
        /// Build, such as from AddColumn, carries only the values written to it so far.
        /// </summary>
        internal TableCellStyle HeaderRowStyle => FromTableCellFormattingToCellStyle(_tableHeaderRowFormatting);

        internal TableCellStyle FooterRowStyle => FromTableCellFormattingToCellStyle(_tableFooterRowFormatting);

        internal static FontBuilder DefaultFont() => StyleSheet.DefaultFont();

        /// <summary>
        /// Header defaults differ from content defaults in having no font, a minimum height of 20
        /// and centred alignment both ways.
        /// </summary>
        internal static TableCellStyle GetDefaultHeaderCellStyle()
        {
            return new TableCellStyle
            {
                    Font = FontBuilder.NoFont(),
                    MinHeight = 20,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    BackColor = Color.White,
                    Border = BorderBuilder.New()
                            .SetWidth(0.3f)
                            .SetColor(Color.Black, Color.Black, Color.Black, Color.Black)
                            .SetStroke(Stroke.Solid)
                            .Build(true),
                    Padding = new Box(1),
                    TextOverflowAction = TextOverflowAction.Truncate
            };
        }
#pragma warning restore BuilderAnalyzerCorrectMethods

        #region Constructors

        /// <summary>
        /// Every constructor chains here. Alternate row formatting is reset so font, alignment, all
        /// four borders and back color are unset, while padding is 1 on each side and overflow is
        /// Truncate; because ApplyStyleToFormatting fills only unset fields, the padding and
        /// overflow set here survive the style applied in Build.
        /// </summary>
        private TableBuilder()
        {
            _tableStyleBuilder = null;
            var padding = new Box(1);
            _tableAltRowFormatting.SetFont(Font.Null);
            _tableAltRowFormatting.HorizontalAlignment = null;
            _tableAltRowFormatting.VerticalAlignment = null;
            _tableAltRowFormatting.BorderLeft = null;
            _tableAltRowFormatting.BorderTop = null;
            _tableAltRowFormatting.BorderRight = null;
            _tableAltRowFormatting.BorderBottom = null;
            _tableAltRowFormatting.BackColor = null;
            _tableAltRowFormatting.PaddingLeft = padding.Left;
            _tableAltRowFormatting.PaddingTop = padding.Top;
            _tableAltRowFormatting.PaddingRight = padding.Right;
            _tableAltRowFormatting.PaddingBottom = padding.Bottom;
            _tableAltRowFormatting.TextOverflowAction = TextOverflowAction.Truncate;
        }

        /// <summary>
        /// Registers the builder with the section; the value AddItemToSection returns becomes both
        /// the section reference and the parent container.
        /// </summary>
        private TableBuilder(SectionBuilder sectionBuilder) : this()
        {
            _sectionBuilder = BuilderUtils.AddItemToSection(sectionBuilder, this);
            _builderContainer = _sectionBuilder;
        }

        /// <summary>
        /// Registers with a repeating area, which then serves as the container; _sectionBuilder
        /// stays null, so Build looks up the area's style factory instead.
        /// </summary>
        private TableBuilder(RepeatingAreaBuilder areaBuilder) : this()
        {
            _areaBuilder = BuilderUtils.AddItemToRepeatingArea(areaBuilder, this);
            _builderContainer = _areaBuilder;
        }

        /// <summary>
        /// A table nested in a cell only records the cell as container; with neither section nor
        /// area set, Build applies styles directly without a factory.
        /// </summary>
        private TableBuilder(TableCellBuilder tableCell) : this() => _builderContainer = tableCell;

        /// <summary>
        /// Copies the table's settings through this(table) before registering with the area, so the
        /// container is assigned last.
        /// </summary>
        private TableBuilder(Table table, RepeatingAreaBuilder areaBuilder) : this(table)
        {
            _areaBuilder = BuilderUtils.AddItemToRepeatingArea(areaBuilder, this);
            _builderContainer = _areaBuilder;
        }

        /// <summary>
        /// Same order as the area overload: settings from the table first, then registration with
        /// the section.
        /// </summary>
        private TableBuilder(Table table, SectionBuilder sectionBuilder) : this(table)
        {
            _sectionBuilder = BuilderUtils.AddItemToSection(sectionBuilder, this);
            _builderContainer = _sectionBuilder;
        }

        /// <summary>
        /// Loads a built Table's settings back into a builder. Columns, Rows, HeaderRows and
        /// FooterRows receive the table's own list objects, so the builder and the source table
        /// share them; margins, alignment and back color pass through their property setters, which
        /// means back color also creates the table, header and footer style builders.
        /// </summary>
        private TableBuilder(Table table) : this()
        {
            Margins = table.Margins;
            Alignment = table.HorizontalAlignment;
            ContentItemBuilder.PageBreak = table.PageBreak;
            ContentItemBuilder.KeepWithNext = table.KeepWithNext;

            BackgroundColor = table.BackgroundColor;
            TableName = table.TableName;
            MultipageSpreadColumnsPerPage = table.MultipageSpreadColumnsPerPage;
            Columns = table.Columns;
            Rows = table.Rows;
            HeaderRows = table.HeaderRows;
            FooterRows = table.FooterRows;
            ShowHeaders = table.ShowHeaders;
            RepeatHeaders = table.RepeatHeaders;
            PartialTableBorders = table.PartialTableBorders;
            AutomaticMultipageSpreadMode = table.AutomaticMultipageSpreadMode;
            Width = table.Width;
            Height = table.Height;
            ColumnCreated = table.ColumnCreated;
            RowLayout = table.RowLayout;
            CellAdded = table.CellAdded;
            CellFormating = table.CellFormating;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The section argument is optional and goes straight to the section constructor.
        /// </summary>
        public static TableBuilder New(SectionBuilder sectionBuilder = null) => new TableBuilder(sectionBuilder);

        /// <summary>
        /// Cell overload: the resulting table is registered with no section or area.
        /// </summary>
        public static TableBuilder New(TableCellBuilder tableCell) => new TableBuilder(tableCell);

        /// <summary>
        /// Rebuilds a builder from an existing Table and optionally adds it to a section.
        /// </summary>
        internal static TableBuilder FromTable(Table table, SectionBuilder sectionBuilder = null) => new TableBuilder(table, sectionBuilder);

        internal static TableBuilder FromArea(RepeatingAreaBuilder builder) => new TableBuilder(builder);

        internal static TableBuilder FromArea(Table table, RepeatingAreaBuilder builder) => new TableBuilder(table, builder);

        #endregion

        #region Section & Area

        internal StyleBuilder TableContentRowStyleBuilder => _tableContentRowStyleBuilder;

        /// <summary>
        /// An unattached builder gets an empty StyleSet; otherwise the set comes from the
        /// container.
        /// </summary>
        internal StyleSet GetStyleSetFromParent() => _builderContainer == null
                ? new StyleSet()
                : BuilderUtils.GetStyleSet(_builderContainer);

        /// <summary>
        /// Moves the fluent chain back to the owning section; for a table inside a cell it asks the
        /// cell, which lets nested tables climb out through their parents.
        /// </summary>
        public SectionBuilder ToSection()
        {
            switch (_builderContainer)
            {
                case SectionBuilder result:
                    return result;
                case RepeatingAreaBuilder ra:
                    return ra.SectionBuilder;
                case TableCellBuilder tableCell:
                    return tableCell.ToSection();
                default:
                    throw new UnableToChangeFluentContextException("area", "this table does not have a parent container yet");
            }
        }

        /// <summary>
        /// Returns the repeating area; a table added directly to a section has none and throws, and
        /// a cell asks its own parents.
        /// </summary>
        public RepeatingAreaBuilder ToArea()
        {
            switch (_builderContainer)
            {
                case SectionBuilder _:
                    throw new UnableToChangeFluentContextException("area", "this table was added to section");
                case RepeatingAreaBuilder ra:
                    return ra;
                case TableCellBuilder tableCell:
                    return tableCell.ToArea();
                default:
                    throw new UnableToChangeFluentContextException("area", "this table does not have a parent container yet");
            }
        }

        /// <summary>
        /// Succeeds only for a table created through New(TableCellBuilder).
        /// </summary>
        public TableCellBuilder ToCell()
        {
            switch (_builderContainer)
            {
                case TableCellBuilder cell:
                    return cell;
                default:
                    throw new UnableToChangeFluentContextException("cell", "this table was not added to cell");
            }
        }

        /// <summary>
        /// Goes through ToSection, so it throws in the same cases.
        /// </summary>
        public DocumentBuilder ToDocument()
        {
            return ToSection().ToDocument();
        }

        #endregion

        public TableBuilder ApplyStyle(StyleBuilder style) => ApplyStyle(style, true);

        /// <summary>
        /// With validation on, a style cannot follow explicit table formatting: calling
        /// SetMarginLeft(5) and then ApplyStyle(style) throws because _tableFormatting already
        /// reports itself set up. The internal overload can skip that check and simply replaces the
        /// stored builder.
        /// </summary>
        internal TableBuilder ApplyStyle(StyleBuilder style, bool validation)
        {
            if (validation && _tableFormatting.IsSetup())
                throw new InvalidOperationException("Must apply the style first, apply formatting next.");

            _tableStyleBuilder = style;

            return this;
        }

        /// <summary>
        /// Applies all five styles in one step, in the order table, header, content, alternate,
        /// footer. Each step throws if its slot is already occupied, so calling this after
        /// SetHeaderRowStroke fails at the header step with the table style already stored.
        /// </summary>
        public TableBuilder SetStyle(StyleBuilder tableStyle,
            StyleBuilder tableHeaderRowStyle,
            StyleBuilder tableContentRowStyle,
            StyleBuilder tableAltRowStyle,
            StyleBuilder tableFooterRowStyle)
        {
            ApplyStyle(tableStyle);
            SetHeaderRowStyle(tableHeaderRowStyle);
            SetContentRowStyle(tableContentRowStyle);
            SetAltRowStyle(tableAltRowStyle);
            SetFooterRowStyle(tableFooterRowStyle);

            return this;
        }

        /// <summary>
        /// Accepts a style only while the content row slot is empty. Any content-row setter such as
        /// SetContentPadding fills the slot through InitContentRowStyle, so this has to be called
        /// before those setters.
        /// </summary>
        public TableBuilder SetContentRowStyle(StyleBuilder style)
        {
            if (_tableContentRowStyleBuilder != null)
                throw new InvalidOperationException("Must set the style first, apply properties next.");

            _tableContentRowStyleBuilder = style;

            return this;
        }

        /// <summary>
        /// Same rule for the alternate row slot; SetAltRowStyleBorder, SetAltRowStyleFont and
        /// SetAltRowStyleBackColor fill it, but the alternate value setters that write formatting
        /// do not.
        /// </summary>
        public TableBuilder SetAltRowStyle(StyleBuilder style)
        {
            if (_tableAltRowStyleBuilder != null)
                throw new InvalidOperationException("Must set the style first, apply properties next.");

            _tableAltRowStyleBuilder = style;

            return this;
        }

        /// <summary>
        /// Same rule for headers; BackgroundColor and every other header setter fill the slot
        /// first.
        /// </summary>
        public TableBuilder SetHeaderRowStyle(StyleBuilder style)
        {
            if (_tableHeaderRowStyleBuilder != null)
                throw new InvalidOperationException("Must set the style first, apply properties next.");

            _tableHeaderRowStyleBuilder = style;

            return this;
        }

        /// <summary>
        /// Same rule for footers; BackgroundColor and the footer setters fill this slot.
        /// </summary>
        public TableBuilder SetFooterRowStyle(StyleBuilder style)
        {
            if (_tableFooterRowStyleBuilder != null)
                throw new InvalidOperationException("Must set the style first, apply properties next.");

            _tableFooterRowStyleBuilder = style;

            return this;
        }

        public TableBuilder SetName(string tableName)
        {
            TableName = tableName;
            return this;
        }

        #region Properties

        /// <summary>
        /// Margins live in _tableFormatting; assigning null clears all four sides and assigning a
        /// box writes each side.
        /// </summary>
        private Box? Margins
        {
            get => _tableFormatting.GetMargins();
            set
            {
                if (value.HasValue)
                {
                    _tableFormatting.MarginLeft = value.Value.Left;
                    _tableFormatting.MarginTop = value.Value.Top;
                    _tableFormatting.MarginRight = value.Value.Right;
                    _tableFormatting.MarginBottom = value.Value.Bottom;
                }
                else
                {
                    _tableFormatting.MarginLeft = null;
                    _tableFormatting.MarginTop = null;
                    _tableFormatting.MarginRight = null;
                    _tableFormatting.MarginBottom = null;
                }
            }
        }

        /// <summary>
        /// Reads the border from the table style builder, falling back to a default table style's
        /// border. ApplyStyle(NewStyle) assigns a value only after InitStyle has run; assigning
        /// null initialises the style and sets the border width to XUnit.Null.
        /// </summary>
        private Border? Border
        {
            get => _tableStyleBuilder?.GetBorder() ?? StyleSheet.DefaultTableStyleBuilder(null).GetBorder();
            set
            {
                if (value.HasValue)
                {
                    _tableStyleBuilder.SetBorderLeft(new BorderSide(value.Value.Left.LineWidth,
                            value.Value.Left.Stroke,
                            value.Value.Left.Color));
                    _tableStyleBuilder.SetBorderTop(new BorderSide(value.Value.Top.LineWidth,
                            value.Value.Top.Stroke,
                            value.Value.Top.Color));
                    _tableStyleBuilder.SetBorderRight(new BorderSide(value.Value.Right.LineWidth,
                            value.Value.Right.Stroke,
                            value.Value.Right.Color));
                    _tableStyleBuilder.SetBorderBottom(new BorderSide(value.Value.Bottom.LineWidth,
                            value.Value.Bottom.Stroke,
                            value.Value.Bottom.Color));
                }
                else
                {
                    InitStyle();
                    _tableStyleBuilder.SetBorderWidth(XUnit.Null);
                }
            }
        }

        /// <summary>
        /// Stored as formatting; ApplyStyle(NewStyle) fills it from the style only when still null.
        /// </summary>
        private HorizontalAlignment? Alignment
        {
            get => _tableFormatting.HorizontalAlignment;
            set => _tableFormatting.HorizontalAlignment = value;
        }

        /// <summary>
        /// Setting the background writes the formatting and pushes the same color into the table,
        /// header and footer style builders, creating any of them that are missing. Content rows
        /// pick it up in Build through SetBackColor(Inherit.Parent) when their builder is parented
        /// to the table style.
        /// </summary>
        private Color? BackgroundColor
        {
            get => _tableFormatting.BackColor;
            set
            {
                _tableFormatting.BackColor = value;

                InitStyle();
                _tableStyleBuilder.SetBackColor(value);
                InitHeaderRowStyle();
                _tableHeaderRowStyleBuilder.SetBackColor(value);
                InitFooterRowStyle();
                _tableFooterRowStyleBuilder.SetBackColor(value);
            }
        }

        #endregion

        /// <summary>
        /// Rechecks the width unit against the spread setting, so a percentage width is rejected
        /// whichever of SetWidth or SetMultipageSpread comes second.
        /// </summary>
        public TableBuilder SetWidth(XUnit width)
        {
            Width = width;
            SelfValidateMultipageSpreadParamState();
            return this;
        }

        internal TableBuilder SetCellFormatting(Action<TableCellFormattingArgs> action)
        {
            CellFormating = action;
            return this;
        }

        /// <summary>
        /// Does nothing without a handler; otherwise passes the cell and its column's index in
        /// ColumnsBuilder.
        /// </summary>
        private void OnCellFormatting(TableCellBuilder cell,
                int index)
        {
            if (CellFormating != null)
            {
                TableCellFormattingArgs args = new TableCellFormattingArgs
                {
                        Cell = cell,
                        ColumnIndex = index
                };
                CellFormating(args);
            }
        }

        /// <summary>
        /// Creates the header style on first use and applies one stroke to all four sides.
        /// </summary>
        public TableBuilder SetHeaderRowStroke(Stroke stroke)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetBorderLeftStroke(stroke);
            _tableHeaderRowStyleBuilder.SetBorderTopStroke(stroke);
            _tableHeaderRowStyleBuilder.SetBorderRightStroke(stroke);
            _tableHeaderRowStyleBuilder.SetBorderBottomStroke(stroke);
            return this;
        }

        /// <summary>
        /// Hands the live header builder to the callback, so its changes apply directly; a null
        /// callback is rejected by Precondition.NotNull.
        /// </summary>
        internal TableBuilder SetHeaderRowStyle(Action<StyleBuilder> configure)
        {
            Precondition.NotNull(configure, nameof(configure));

            InitHeaderRowStyle();
            configure(_tableHeaderRowStyleBuilder);
            return this;
        }

        /// <summary>
        /// A whole-cell strikethrough goes through SetCellStrikethrough; with isWholeCell false the
        /// same stroke and color are set on the font instead.
        /// </summary>
        public TableBuilder SetHeaderRowStyleStrikethrough(Stroke stroke, Color color, bool isWholeCell = true)
        {
            InitHeaderRowStyle();
            if (isWholeCell)
            {
                _tableHeaderRowStyleBuilder.SetCellStrikethrough(stroke, color);
            }
            else
            {
                _tableHeaderRowStyleBuilder.SetFontStrikethrough(stroke, color);
            }

            return this;
        }

        /// <summary>
        /// These header setters each ensure the header style exists and then set one property on
        /// it; later calls overwrite earlier ones.
        /// </summary>
        public TableBuilder SetHeaderRowStyleMinHeight(XUnit minHeight)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetTableCellMinHeight(minHeight);
            return this;
        }

        public TableBuilder SetHeaderRowStyleTextOverflowAction(TextOverflowAction action)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetParagraphTextOverflowAction(action);
            return this;
        }

        public TableBuilder SetHeaderRowStyleVerticalAlignment(VerticalAlignment alignment)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetVerticalAlignment(alignment);
            return this;
        }

        public TableBuilder SetHeaderRowStyleHorizontalAlignment(HorizontalAlignment alignment)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetHorizontalAlignment(alignment);
            return this;
        }

        /// <summary>
        /// Per-side colors are given in left, top, right, bottom order, like every four-value
        /// setter here.
        /// </summary>
        public TableBuilder SetHeaderRowBorderColor(Color left, Color top, Color right, Color bottom)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetBorderLeftColor(left);
            _tableHeaderRowStyleBuilder.SetBorderTopColor(top);
            _tableHeaderRowStyleBuilder.SetBorderRightColor(right);
            _tableHeaderRowStyleBuilder.SetBorderBottomColor(bottom);
            return this;
        }

        public TableBuilder SetHeaderRowBorderColor(Color color)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetBorderLeftColor(color);
            _tableHeaderRowStyleBuilder.SetBorderTopColor(color);
            _tableHeaderRowStyleBuilder.SetBorderRightColor(color);
            _tableHeaderRowStyleBuilder.SetBorderBottomColor(color);
            return this;
        }

        /// <summary>
        /// One value pads all four sides equally.
        /// </summary>
        public TableBuilder SetContentPadding(float padding)
        {
            return SetContentPadding(padding, padding);
        }
        /// <summary>
        /// SetContentPadding(2, 5) becomes left 2, top 5, right 2, bottom 5.
        /// </summary>
        public TableBuilder SetContentPadding(float horizontal, float vertical)
        {
            return SetContentPadding(horizontal, vertical, horizontal, vertical);
        }

        /// <summary>
        /// Writes the four sides into the content row builder, creating it from the defaults first
        /// if needed.
        /// </summary>
        public TableBuilder SetContentPadding(float left, float top, float right, float bottom)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetPaddingLeft(left);
            _tableContentRowStyleBuilder.SetPaddingTop(top);
            _tableContentRowStyleBuilder.SetPaddingRight(right);
            _tableContentRowStyleBuilder.SetPaddingBottom(bottom);
            return this;
        }

        public TableBuilder SetContentRowStroke(Stroke stroke)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetBorderLeftStroke(stroke);
            _tableContentRowStyleBuilder.SetBorderTopStroke(stroke);
            _tableContentRowStyleBuilder.SetBorderRightStroke(stroke);
            _tableContentRowStyleBuilder.SetBorderBottomStroke(stroke);
            return this;
        }

        /// <summary>
        /// Same callback access as the header overload, for the content row builder.
        /// </summary>
        internal TableBuilder SetContentRowStyle(Action<StyleBuilder> configure)
        {
            Precondition.NotNull(configure, nameof(configure));

            InitContentRowStyle();
            configure(_tableContentRowStyleBuilder);
            return this;
        }

        /// <summary>
        /// Same split as the header strikethrough: whole cell or font only.
        /// </summary>
        public TableBuilder SetContentRowStyleStrikethrough(Stroke stroke, Color color, bool isWholeCell = true)
        {
            InitContentRowStyle();
            if (isWholeCell)
            {
                _tableContentRowStyleBuilder.SetCellStrikethrough(stroke, color);
            }
            else
            {
                _tableContentRowStyleBuilder.SetFontStrikethrough(stroke, color);
            }

            return this;
        }

        /// <summary>
        /// Like the header setters, each content setter creates the content style on demand and
        /// sets one property.
        /// </summary>
        public TableBuilder SetContentRowStyleMinHeight(XUnit minHeight)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetTableCellMinHeight(minHeight);
            return this;
        }

        public TableBuilder SetContentRowStyleTextOverflowAction(TextOverflowAction action)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetParagraphTextOverflowAction(action);
            return this;
        }

        public TableBuilder SetContentRowStyleVerticalAlignment(VerticalAlignment alignment)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetVerticalAlignment(alignment);
            return this;
        }

        public TableBuilder SetContentRowStyleHorizontalAlignment(HorizontalAlignment alignment)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetHorizontalAlignment(alignment);
            return this;
        }

        public TableBuilder SetContentRowBorderColor(Color left, Color top, Color right, Color bottom)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetBorderLeftColor(left);
            _tableContentRowStyleBuilder.SetBorderTopColor(top);
            _tableContentRowStyleBuilder.SetBorderRightColor(right);
            _tableContentRowStyleBuilder.SetBorderBottomColor(bottom);
            return this;
        }

        /// <summary>
        /// Border widths are set per side; stroke and color keep their current values.
        /// </summary>
        public TableBuilder SetContentRowBorderWidth(float left, float top, float right, float bottom)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetBorderLeftWidth(left);
            _tableContentRowStyleBuilder.SetBorderTopWidth(top);
            _tableContentRowStyleBuilder.SetBorderRightWidth(right);
            _tableContentRowStyleBuilder.SetBorderBottomWidth(bottom);
            return this;
        }

        /// <summary>
        /// Seeds a BorderBuilder with the current content borders, read from a built clone, so the
        /// callback changes only what it touches. The result is built with false and written back
        /// side by side; every side's width, stroke and color must hold a value after that build,
        /// since .Value is read on each.
        /// </summary>
        public TableBuilder SetContentRowStyleBorder(Action<BorderBuilder> configure)
        {
            InitContentRowStyle();

            NewStyle s = _tableContentRowStyleBuilder.Clone().Build();
            BorderBuilder b = BorderBuilder.New().SetBorders(s.BorderLeft, s.BorderTop, s.BorderRight, s.BorderBottom);
            configure(b);
            Border border = b.Build(false);

            _tableContentRowStyleBuilder.SetBorderLeft(border.Left.LineWidth.Value,
                    border.Left.Stroke.Value,
                    border.Left.Color.Value);
            _tableContentRowStyleBuilder.SetBorderTop(border.Top.LineWidth.Value,
                    border.Top.Stroke.Value,
                    border.Top.Color.Value);
            _tableContentRowStyleBuilder.SetBorderRight(border.Right.LineWidth.Value,
                    border.Right.Stroke.Value,
                    border.Right.Color.Value);
            _tableContentRowStyleBuilder.SetBorderBottom(border.Bottom.LineWidth.Value,
                    border.Bottom.Stroke.Value,
                    border.Bottom.Color.Value);

            return this;
        }

        /// <summary>
        /// Takes a ready Border and writes its four sides the same way; each side needs width,
        /// stroke and color.
        /// </summary>
        internal TableBuilder SetContentRowStyleBorder(Border border)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetBorderLeft(border.Left.LineWidth.Value,
                    border.Left.Stroke.Value,
                    border.Left.Color.Value);
            _tableContentRowStyleBuilder.SetBorderTop(border.Top.LineWidth.Value,
                    border.Top.Stroke.Value,
                    border.Top.Color.Value);
            _tableContentRowStyleBuilder.SetBorderRight(border.Right.LineWidth.Value,
                    border.Right.Stroke.Value,
                    border.Right.Color.Value);
            _tableContentRowStyleBuilder.SetBorderBottom(border.Bottom.LineWidth.Value,
                    border.Bottom.Stroke.Value,
                    border.Bottom.Color.Value);
            return this;
        }

        /// <summary>
        /// Starts from the current content font so the callback edits it rather than starting
        /// blank, then stores the edited builder.
        /// </summary>
        public TableBuilder SetContentRowStyleFont(Action<FontBuilder> configure)
        {
            InitContentRowStyle();

            FontBuilder font = FontBuilder.FromFont(_tableContentRowStyleBuilder.GetFont());
            configure(font);

            _tableContentRowStyleBuilder.SetFont(font);

            return this;
        }

        /// <summary>
        /// True once InitStyle has created a default table style rather than one set through
        /// ApplyStyle.
        /// </summary>
        internal bool IsAutomaticallyInitializedTableStyle
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the table style only when missing. Without a container it is the stylesheet
        /// default with no parent; otherwise the default is parented to a builder made by
        /// GetCurrentTableStyle from the container's style and style set.
        /// </summary>
        internal void InitStyle()
        {
            if (_tableStyleBuilder == null)
            {
                IsAutomaticallyInitializedTableStyle = true;

                if (_builderContainer == null)
                    _tableStyleBuilder = StyleSheet.DefaultTableStyleBuilder(null);
                else
                {
                    StyleBuilder parent = GetCurrentTableStyle(BuilderUtils.GetStyle(_builderContainer),
                            BuilderUtils.GetStyleSet(_builderContainer));
                    _tableStyleBuilder = StyleSheet.DefaultTableStyleBuilder(parent);
                }
            }
        }

        /// <summary>
        /// Read by Build: an automatically created content style is re-parented to the table style
        /// and made to inherit its back color.
        /// </summary>
        internal bool IsAutomaticallyInitializedContentRowStyle
        {
            get;
            private set;
        }

        /// <summary>
        /// Ensures the table style exists first, because the default content style is created with
        /// it as parent.
        /// </summary>
        internal void InitContentRowStyle()
        {
            if (_tableContentRowStyleBuilder == null)
            {
                IsAutomaticallyInitializedContentRowStyle = true;
                InitStyle();
                _tableContentRowStyleBuilder = StyleSheet.DefaultContentRowStyleBuilder(_tableStyleBuilder);
            }
        }

        /// <summary>
        /// Parents the default alternate style to the content row builder as it currently is, which
        /// is null if content styling has not been touched yet; no flag is recorded.
        /// </summary>
        internal void InitAltRowStyle()
        {
            if (_tableAltRowStyleBuilder == null)
            {
                _tableAltRowStyleBuilder = StyleSheet.DefaultAltRowStyleBuilder(_tableContentRowStyleBuilder);
            }
        }

        internal bool IsAutomaticallyInitializedHeaderRowStyle
        {
            get;
            private set;
        }

        /// <summary>
        /// Like content rows, the default header style is parented to the table style, so InitStyle
        /// runs first.
        /// </summary>
        internal void InitHeaderRowStyle()
        {
            if (_tableHeaderRowStyleBuilder == null)
            {
                IsAutomaticallyInitializedHeaderRowStyle = true;
                InitStyle();
                _tableHeaderRowStyleBuilder = StyleSheet.DefaultTableHeaderStyleBuilder(_tableStyleBuilder);
            }
        }

        /// <summary>
        /// The default footer style is created without a parent; Build attaches it to the table
        /// style.
        /// </summary>
        internal void InitFooterRowStyle()
        {
            if (_tableFooterRowStyleBuilder == null)
            {
                _tableFooterRowStyleBuilder = StyleSheet.DefaultTableFooterStyleBuilder(null);
            }
        }

        /// <summary>
        /// Replaces the content font builder outright, unlike the callback overload that edits the
        /// current one.
        /// </summary>
        public TableBuilder SetContentRowStyleFont(FontBuilder font)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetContentRowStyleBackColor(Color color)
        {
            InitContentRowStyle();
            _tableContentRowStyleBuilder.SetBackColor(color);
            return this;
        }

        /// <summary>
        /// Same seeding and write-back as the content border callback, applied to the header style.
        /// </summary>
        public TableBuilder SetHeaderRowStyleBorder(Action<BorderBuilder> configure)
        {
            InitHeaderRowStyle();

            NewStyle s = _tableHeaderRowStyleBuilder.Clone().Build();
            BorderBuilder b = BorderBuilder.New().SetBorders(s.BorderLeft, s.BorderTop, s.BorderRight, s.BorderBottom);

            configure(b);
            Border border = b.Build(false);

            _tableHeaderRowStyleBuilder.SetBorderLeft(border.Left.LineWidth.Value,
                    border.Left.Stroke.Value,
                    border.Left.Color.Value);
            _tableHeaderRowStyleBuilder.SetBorderTop(border.Top.LineWidth.Value,
                    border.Top.Stroke.Value,
                    border.Top.Color.Value);
            _tableHeaderRowStyleBuilder.SetBorderRight(border.Right.LineWidth.Value,
                    border.Right.Stroke.Value,
                    border.Right.Color.Value);
            _tableHeaderRowStyleBuilder.SetBorderBottom(border.Bottom.LineWidth.Value,
                    border.Bottom.Stroke.Value,
                    border.Bottom.Color.Value);

            return this;
        }

        /// <summary>
        /// Edits a copy seeded from the current header font, then stores it.
        /// </summary>
        public TableBuilder SetHeaderRowStyleFont(Action<FontBuilder> configure)
        {
            InitHeaderRowStyle();

            FontBuilder font = FontBuilder.FromFont(_tableHeaderRowStyleBuilder.GetFont());
            configure(font);

            _tableHeaderRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetHeaderRowStyleFont(FontBuilder font)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetHeaderRowStyleBackColor(Color color)
        {
            InitHeaderRowStyle();
            _tableHeaderRowStyleBuilder.SetBackColor(color);
            return this;
        }

        /// <summary>
        /// Footer version of the border callback; the footer style is created first if needed.
        /// </summary>
        public TableBuilder SetFooterRowStyleBorder(Action<BorderBuilder> configure)
        {
            InitFooterRowStyle();

            NewStyle s = _tableFooterRowStyleBuilder.Clone().Build();
            BorderBuilder b = BorderBuilder.New().SetBorders(s.BorderLeft, s.BorderTop, s.BorderRight, s.BorderBottom);
            configure(b);
            Border border = b.Build(false);

            _tableFooterRowStyleBuilder.SetBorderLeft(border.Left.LineWidth.Value,
                    border.Left.Stroke.Value,
                    border.Left.Color.Value);
            _tableFooterRowStyleBuilder.SetBorderTop(border.Top.LineWidth.Value,
                    border.Top.Stroke.Value,
                    border.Top.Color.Value);
            _tableFooterRowStyleBuilder.SetBorderRight(border.Right.LineWidth.Value,
                    border.Right.Stroke.Value,
                    border.Right.Color.Value);
            _tableFooterRowStyleBuilder.SetBorderBottom(border.Bottom.LineWidth.Value,
                    border.Bottom.Stroke.Value,
                    border.Bottom.Color.Value);

            return this;
        }

        public TableBuilder SetFooterRowStyleFont(Action<FontBuilder> configure)
        {
            InitFooterRowStyle();

            FontBuilder font = FontBuilder.FromFont(_tableFooterRowStyleBuilder.GetFont());
            configure(font);

            _tableFooterRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetFooterRowStyleFont(FontBuilder font)
        {
            InitFooterRowStyle();
            _tableFooterRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetFooterRowStyleBackColor(Color color)
        {
            InitFooterRowStyle();
            _tableFooterRowStyleBuilder.SetBackColor(color);
            return this;
        }

        /// <summary>
        /// Gives the callback the live footer builder; null is rejected before anything is created.
        /// </summary>
        internal TableBuilder SetFooterRowStyle(Action<StyleBuilder> configure)
        {
            Precondition.NotNull(configure, nameof(configure));

            InitFooterRowStyle();
            configure(_tableFooterRowStyleBuilder);
            return this;
        }

        public TableBuilder SetFooterRowStyleStrikethrough(Stroke stroke, Color color, bool isWholeCell = true)
        {
            InitFooterRowStyle();
            if (isWholeCell)
            {
                _tableFooterRowStyleBuilder.SetCellStrikethrough(stroke, color);
            }
            else
            {
                _tableFooterRowStyleBuilder.SetFontStrikethrough(stroke, color);
            }

            return this;
        }

        public TableBuilder SetFooterRowStyleMinHeight(XUnit minHeight)
        {
            InitFooterRowStyle();
            _tableFooterRowStyleBuilder.SetTableCellMinHeight(minHeight);
            return this;
        }

        public TableBuilder SetFooterRowStyleTextOverflowAction(TextOverflowAction action)
        {
            InitFooterRowStyle();
            _tableFooterRowStyleBuilder.SetParagraphTextOverflowAction(action);
            return this;
        }

        public TableBuilder SetFooterRowStyleVerticalAlignment(VerticalAlignment alignment)
        {
            InitFooterRowStyle();
            _tableFooterRowStyleBuilder.SetVerticalAlignment(alignment);
            return this;
        }

        public TableBuilder SetFooterRowStyleHorizontalAlignment(HorizontalAlignment alignment)
        {
            InitFooterRowStyle();
            _tableFooterRowStyleBuilder.SetHorizontalAlignment(alignment);
            return this;
        }

        /// <summary>
        /// Alternate version of the border callback. If InitAltRowStyle creates the builder here,
        /// its parent is the content builder as it is at this moment.
        /// </summary>
        public TableBuilder SetAltRowStyleBorder(Action<BorderBuilder> configure)
        {
            InitAltRowStyle();

            NewStyle s = _tableAltRowStyleBuilder.Clone().Build();
            BorderBuilder b = BorderBuilder.New().SetBorders(s.BorderLeft, s.BorderTop, s.BorderRight, s.BorderBottom);
            configure(b);
            Border border = b.Build(false);

            _tableAltRowStyleBuilder.SetBorderLeft(border.Left.LineWidth.Value,
                    border.Left.Stroke.Value,
                    border.Left.Color.Value);
            _tableAltRowStyleBuilder.SetBorderTop(border.Top.LineWidth.Value,
                    border.Top.Stroke.Value,
                    border.Top.Color.Value);
            _tableAltRowStyleBuilder.SetBorderRight(border.Right.LineWidth.Value,
                    border.Right.Stroke.Value,
                    border.Right.Color.Value);
            _tableAltRowStyleBuilder.SetBorderBottom(border.Bottom.LineWidth.Value,
                    border.Bottom.Stroke.Value,
                    border.Bottom.Color.Value);

            return this;
        }

        public TableBuilder SetAltRowStyleFont(Action<FontBuilder> configure)
        {
            InitAltRowStyle();

            FontBuilder font = FontBuilder.FromFont(_tableAltRowStyleBuilder.GetFont());
            configure(font);

            _tableAltRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetAltRowStyleFont(FontBuilder font)
        {
            InitAltRowStyle();
            _tableAltRowStyleBuilder.SetFont(font);
            return this;
        }

        public TableBuilder SetAltRowStyleBackColor(Color color)
        {
            InitAltRowStyle();
            _tableAltRowStyleBuilder.SetBackColor(color);
            return this;
        }

        /// <summary>
        /// Each of these returns a clone of a freshly computed style.
        /// </summary>
        internal TableCellStyle GetContentRowStyle() => ContentRowStyle.Clone();

        internal TableCellStyle GetHeaderRowStyle() => HeaderRowStyle.Clone();

        internal TableCellStyle GetFooterRowStyle() => FooterRowStyle.Clone();

        /// <summary>
        /// Stores the column counts per page; SetMultipageSpread(3, 2) puts columns 0 to 2 on the
        /// first page and columns 3 and 4 on the second. Fewer than two counts throw before
        /// anything is stored.
        /// </summary>
        public TableBuilder SetMultipageSpread(params uint[] columnsPerPage)
        {
            ValidateMultipageSpreadArgs(columnsPerPage);
            MultipageSpreadColumnsPerPage = columnsPerPage.ToList();
            SelfValidateMultipageSpreadParamState();
            return this;
        }

        private static void ValidateMultipageSpreadArgs(params uint[] columnsPerPage)
        {
            if (columnsPerPage.Length < 2)
                throw new InvalidOperationException("A MultiPage spread table has to have at least two pages.");
        }

        /// <summary>
        /// Rejects a percentage table width once any spread counts exist; an empty list does not
        /// count.
        /// </summary>
        private void SelfValidateMultipageSpreadParamState()
        {
            if (Width.Type == MeasurementUnit.Percent && MultipageSpreadColumnsPerPage != null
                    && MultipageSpreadColumnsPerPage.Any())
                throw new InvalidOperationException("The MultiPage spread mode is enabled. It is not possible to use the table width as a percentage in this mode.");
        }

        public TableBuilder SetPartialBorders(bool partialTableBorders)
        {
            PartialTableBorders = partialTableBorders;
            return this;
        }

        public TableBuilder SetRepeatHeaders(bool repeatHeaders)
        {
            RepeatHeaders = repeatHeaders;
            return this;
        }

        /// <summary>
        /// Automatic spread also switches off the automatic width sum in Build and, when no manual
        /// counts are given, the percentage checks in ValidateTableColumnsWidth.
        /// </summary>
        public TableBuilder SetAutomaticMultipageSpreadMode(bool mode = true)
        {
            AutomaticMultipageSpreadMode = mode;
            return this;
        }

        /// <summary>
        /// Builds the default alternate style on top of the content style, creating that first; it
        /// goes through SetAltRowStyle, so it throws when the alternate slot is already filled.
        /// </summary>
        public TableBuilder SetDefaultAltRowStyle()
        {
            InitContentRowStyle();
            SetAltRowStyle(StyleSheet.DefaultAltRowStyleBuilder(_tableContentRowStyleBuilder));
            return this;
        }

        /// <summary>
        /// Alternate strikethrough is written to _tableAltRowFormatting, not to the alternate style
        /// builder. Because ApplyAltRowStyle fills only unset fields, these values outlast the
        /// style applied in Build.
        /// </summary>
        public TableBuilder SetAltRowStyleStrikethrough(Stroke stroke, Color color, bool isWholeCell = true)
        {
            if (isWholeCell)
            {
                _tableAltRowFormatting.Strikethrough = true;
                _tableAltRowFormatting.StrikethroughStyle = stroke;
                _tableAltRowFormatting.StrikethroughColor = color;
            }
            else
            {
                _tableAltRowFormatting.FontStrikethrough = stroke;
                _tableAltRowFormatting.FontStrikethroughColor = color;
            }

            return this;
        }

        /// <summary>
        /// The alternate value setters below also write formatting directly and never create the
        /// alternate style builder.
        /// </summary>
        public TableBuilder SetAltRowStyleMinHeight(XUnit minHeight)
        {
            _tableAltRowFormatting.MinHeight = minHeight;
            return this;
        }

        public TableBuilder SetAltRowStyleTextOverflowAction(TextOverflowAction action)
        {
            _tableAltRowFormatting.TextOverflowAction = action;
            return this;
        }

        public TableBuilder SetAltRowStyleVerticalAlignment(VerticalAlignment alignment)
        {
            _tableAltRowFormatting.VerticalAlignment = alignment;
            return this;
        }

        public TableBuilder SetAltRowStyleHorizontalAlignment(HorizontalAlignment alignment)
        {
            _tableAltRowFormatting.HorizontalAlignment = alignment;
            return this;
        }

        public TableBuilder SetShowHeaders(bool showHeaders)
        {
            ShowHeaders = showHeaders;
            return this;
        }

        /// <summary>
        /// Stores a single handler; a later call replaces it.
        /// </summary>
        public TableBuilder OnRowAdded(Action<TableRowBuilder> onAdded)
        {
            RowAdded = onAdded;
            return this;
        }

        internal TableBuilder OnRowLayout(Action<TableRowLayoutEventArgs> onLayout)
        {
            RowLayout = onLayout;
            return this;
        }

        /// <summary>
        /// Creates and registers a column. A non-empty boundedProperty adds a binding whose header
        /// text joins the pieces with no separator, so Unit and Price become UnitPrice. Header text
        /// and elements become header content, and the column receives the content and header
        /// styles as computed now, before columnConfigure gets the last word.
        /// </summary>
        internal TableBuilder AddColumn(out TableColumnBuilder col,
            string[] headerText = null,
            FormattedTextElementBuilder[] elements = null,
            ImageBuilder imageBuilder = null,
            string boundedProperty = null,
            Action<TableColumnBuilder> columnConfigure = null)
        {
            col = TableColumnBuilder.New();
            col.SetTable(this);
            // imageBuilder is optional; the built item is passed on as an Image, and a result of
            // another type yields null.
            col.SetImage(imageBuilder?.Build() as Image);

            if (!string.IsNullOrEmpty(boundedProperty))
                col.SetBinding(new TableColumnBinding
                {
                        HeaderText = headerText == null ? null : string.Join("", headerText),
                        BoundedProperty = boundedProperty
                });

            if (headerText != null)
                col.AddContentForHeader(headerText);

            if (elements != null)
                foreach (FormattedTextElementBuilder el in elements)
                    col.AddContentForHeader(el);

            // These are values computed at this call; changing the table's row styles later does
            // not alter what the column received here.
            col.SetStyle(ContentRowStyle);
            col.SetHeaderStyle(HeaderRowStyle);

            columnConfigure?.Invoke(col);

            // The table is set again after the callback, so a callback that assigns another table
            // does not keep it.
            col.SetTable(this);

            ColumnsBuilder.Add(col);

            return this;
        }

        /// <summary>
        /// Creates a pending row of the given type; unlike the overload taking an existing row, no
        /// row index is set here, and BuildRows assigns its index later.
        /// </summary>
        internal TableBuilder AddRow(out TableRowBuilder row,
            Action<TableRowBuilder> rowConfigure,
            TableRowType rowType = TableRowType.Content)
        {
            row = TableRowBuilder.New();
            row.TableBuilder = this;
            switch (rowType)
            {
                case TableRowType.Header:
                    row.SetRowType(TableRowType.Header);
                    break;
                case TableRowType.Footer:
                    row.SetRowType(TableRowType.Footer);
                    break;
                default:
                    row.SetRowType(TableRowType.Content);
                    break;
            }

            rowConfigure?.Invoke(row);

            RowsBuilder.Add(row);
            return this;
        }

        /// <summary>
        /// For content rows the row index is the number of content rows already built into Rows;
        /// pending rows in RowsBuilder are not counted, so two content rows added one after another
        /// before Build both receive the same number.
        /// </summary>
        internal TableBuilder AddRow(TableRowBuilder row,
            Action<TableRowBuilder> rowConfigure,
            TableRowType rowType = TableRowType.Content)
        {
            switch (rowType)
            {
                case TableRowType.Header:
                    row.SetRowType(TableRowType.Header);
                    break;
                case TableRowType.Footer:
                    row.SetRowType(TableRowType.Footer);
                    break;
                default:
                    row.SetRowType(TableRowType.Content);
                    row.SetRowIndex(Rows.Count(x => x.RowType == TableRowType.Content));
                    break;
            }

            rowConfigure?.Invoke(row);

            RowsBuilder.Add(row);
            return this;
        }

        /// <summary>
        /// Runs the callback against this builder; null is ignored.
        /// </summary>
        public TableBuilder Configure(Action<TableBuilder> tableConfig)
        {
            tableConfig?.Invoke(this);
            return this;
        }

        /// <summary>
        /// Replaces existing data rows and generated columns.
        /// </summary>
        public TableBuilder SetDataSource<T>(IEnumerable<T> dataSource) => LoadFromDataSource(dataSource);

        /// <summary>
        /// Appends rows, requiring the source type to share at least one bound property with the
        /// existing columns.
        /// </summary>
        public TableBuilder AddDataSource<T>(IEnumerable<T> dataSource) => LoadFromDataSource(dataSource, true);

        /// <summary>
        /// Reflects over the public instance properties of T, creates one bound column per property
        /// when needed, and one content row per item with a cell for each image column and each
        /// bound property. A null source changes nothing.
        /// </summary>
        private TableBuilder LoadFromDataSource<T>(IEnumerable<T> dataSource, bool append = false)
        {
            if (dataSource == null)
                return this;

            IMemberAccessor[] properties = typeof(T).CreateAccessor()
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public).ToArray();

            // Number of image columns; this many columns are kept when rows and columns are reset.
            int colCount = ColumnsBuilder.Count(col => col.IsImageColumn);

            // Replacing clears built and pending rows and trims ColumnsBuilder to its first
            // colCount entries by position.
            if (!append)
            {
                Rows.Clear();
                RowsBuilder.Clear();

                while (ColumnsBuilder.Count > colCount)
                    ColumnsBuilder.RemoveAt(colCount);
            }
            else if (ColumnsBuilder.Count > 0)
            {
                // When appending to existing columns, at least one bound property name has to
                // appear among T's property names: bound Name and Age with T exposing Age and City
                // passes, while T exposing only Title throws TableDataSourceException. With no
                // columns at all, nothing is checked.
                string[] boundProperties = ColumnsBuilder
                        .Where(c => c.Binding != null)
                        .Select(c => c.Binding.BoundedProperty)
                        .ToArray();

                string[] currentProps = properties.Select(p => p.Name).ToArray();
                if (!boundProperties.Any(cp => currentProps.Contains(cp)))
                    throw new TableDataSourceException(boundProperties, currentProps);
            }

            // Adds columns until the count reaches the image columns plus one per property. With
            // one image column and three properties, a reset leaves one column and three are
            // added; appending to a builder that already has four columns adds none.
            foreach (IMemberAccessor propertyInfo in properties)
            {
                if (ColumnsBuilder.Count < colCount + properties.Length)
                {
                    AddColumn(out TableColumnBuilder _, new string[] { propertyInfo.Name }, null, null, propertyInfo.Name);
                }
            }

            // A type with no public properties adds no columns and no rows.
            if (properties.Length == 0)
                return this;

            int index = 0;
            foreach (T current in dataSource)
            {
                // Row indexes start at 0 on every load, appends included.
                TableRowBuilder row = TableRowBuilder.New().SetRowIndex(index).SetRowType(TableRowType.Content);
                row.TableBuilder = this;

                // Image cells come first in every row, before any property cell, whatever the
                // column order; the cell formatting handler runs for them with the image column's
                // index.
                foreach (TableColumnBuilder imageColumn in ColumnsBuilder.Where(col => col.Binding == null && col.IsImageColumn))
                {
                    row.AddCell(cellBuilder =>
                    {
                        OnCellFormatting(cellBuilder, ColumnsBuilder.IndexOf(imageColumn));
                        cellBuilder.AddImage(imageColumn.Image);
                    });
                }

                foreach (IMemberAccessor propertyInfo in properties)
                {
                    // Properties without a column bound to their name produce no cell, so such a
                    // row has fewer cells than columns.
                    TableColumnBuilder column = ColumnsBuilder.FirstOrDefault(x =>
                            x.Binding != null && x.Binding.BoundedProperty == propertyInfo.Name);

                    if (column != null)
                    {
                        row.AddCell(cellBuilder =>
                        {
                            cellBuilder.AddParagraph(p =>
                            {
                                // A property without a getter shows as empty text. Without a
                                // display format the value's ToString is trimmed and null becomes
                                // empty text; with a format, string.Format uses the binding's
                                // culture or en-US, so {0:N2} on 1234.5 gives 1,234.50.
                                object value = propertyInfo.HasGetter ? propertyInfo.GetValue(current) : string.Empty;

                                string content = string.IsNullOrEmpty(column.Binding.DisplayFormat)
                                        ? (value?.ToString() ?? string.Empty).Trim()
                                        : string.Format(column.Binding.Culture ??
                                                                CultureInfo.CreateSpecificCulture("en-US"),
                                                column.Binding.DisplayFormat,
                                                value);

                                p.AddText(content);
                            });
                        });
                    }
                }

                // Rows go to the pending list and are built with the others in BuildRows.
                RowsBuilder.Add(row);
                index++;
            }

            // Inside a section the table width is set to the page's free width, which also reruns
            // the percent-width check.
            if (_sectionBuilder != null)
                SetWidth(_sectionBuilder.Page.GetFreeSpaceWidth());

            return this;
        }

        #region Margins

        /// <summary>
        /// Rejects a negative value before anything is stored, then writes the same value to all
        /// four sides.
        /// </summary>
        public TableBuilder SetMargins(float margins)
        {
            Precondition.NotNegative(margins, $"{GetType().Name}.{nameof(SetMargins)}(margins)");
            Margins = new Box(margins);
            return this;
        }

        /// <summary>
        /// The single-side setters write straight into _tableFormatting after the same non-negative
        /// check.
        /// </summary>
        public TableBuilder SetMarginLeft(float value)
        {
            Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginLeft)}(value)");
            _tableFormatting.MarginLeft = value;
            return this;
        }

        public TableBuilder SetMarginTop(float value)
        {
            Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginTop)}(value)");
            _tableFormatting.MarginTop = value;
            return this;
        }

        public TableBuilder SetMarginRight(float value)
        {
            Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginRight)}(value)");
            _tableFormatting.MarginRight = value;
            return this;
        }

        public TableBuilder SetMarginBottom(float value)
        {
            Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginBottom)}(value)");
            _tableFormatting.MarginBottom = value;
            return this;
        }

        /// <summary>
        /// Checks all four values before storing any, so a rejected call leaves the margins as they
        /// were.
        /// </summary>
        public TableBuilder SetMargins(float left, float top, float right, float bottom)
        {
            string name = GetType().Name;
            Precondition.NotNegative(top, name + ".SetMargins(top, ...)");
            Precondition.NotNegative(left, name + ".SetMargins(... left ...)");
            Precondition.NotNegative(right, name + ".SetMargins(... right ...)");
            Precondition.NotNegative(bottom, name + ".SetMargins(..., bottom)");
            Margins = new Box(left, top, right, bottom);
            return this;
        }

        #endregion

        public TableBuilder SetAlignment(HorizontalAlignment alignment)
        {
            Alignment = alignment;
            return this;
        }

        /// <summary>
        /// With no argument, the table starts on the next page.
        /// </summary>
        public TableBuilder SetPageBreak(PageBreak pageBreak = PageBreak.NextPage)
        {
            ContentItemBuilder.SetPageBreak(pageBreak);
            return this;
        }

        public TableBuilder SetKeepWithNext(bool keepWithNext = true)
        {
            ContentItemBuilder.SetKeepWithNext(keepWithNext);
            return this;
        }

        #region Border/BackColor

        /// <summary>
        /// Goes through BackgroundColor, which also touches the header and footer style builders.
        /// </summary>
        public TableBuilder SetBackColor(Color color)
        {
            BackgroundColor = color;
            return this;
        }

        /// <summary>
        /// Border settings here go to the table style builder, created on demand, not to the row
        /// styles.
        /// </summary>
        public TableBuilder SetBorderWidth(float width)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeftWidth(width);
            _tableStyleBuilder.SetBorderTopWidth(width);
            _tableStyleBuilder.SetBorderRightWidth(width);
            _tableStyleBuilder.SetBorderBottomWidth(width);
            return this;
        }

        public TableBuilder SetBorderWidth(float widthLeft,
            float widthTop,
            float widthRight,
            float widthBottom)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeftWidth(widthLeft);
            _tableStyleBuilder.SetBorderTopWidth(widthTop);
            _tableStyleBuilder.SetBorderRightWidth(widthRight);
            _tableStyleBuilder.SetBorderBottomWidth(widthBottom);
            return this;
        }

        public TableBuilder SetBorderStroke(Stroke strokeStyle)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeftStroke(strokeStyle);
            _tableStyleBuilder.SetBorderTopStroke(strokeStyle);
            _tableStyleBuilder.SetBorderRightStroke(strokeStyle);
            _tableStyleBuilder.SetBorderBottomStroke(strokeStyle);
            return this;
        }

        public TableBuilder SetBorderStroke(Stroke left, Stroke top, Stroke right, Stroke bottom)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeftStroke(left);
            _tableStyleBuilder.SetBorderTopStroke(top);
            _tableStyleBuilder.SetBorderRightStroke(right);
            _tableStyleBuilder.SetBorderBottomStroke(bottom);
            return this;
        }

        public TableBuilder SetBorderColor(Color color)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeftColor(color);
            _tableStyleBuilder.SetBorderTopColor(color);
            _tableStyleBuilder.SetBorderRightColor(color);
            _tableStyleBuilder.SetBorderBottomColor(color);
            return this;
        }

        public TableBuilder SetBorderColor(Color colorLeft, Color colorTop, Color colorRight, Color colorBottom)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeftColor(colorLeft);
            _tableStyleBuilder.SetBorderTopColor(colorTop);
            _tableStyleBuilder.SetBorderRightColor(colorRight);
            _tableStyleBuilder.SetBorderBottomColor(colorBottom);
            return this;
        }

        /// <summary>
        /// Seeds the border from the content row style, or from a default content style parented to
        /// the table style that is built but not stored, then lets the callback adjust it and
        /// writes the result, built with true, to the table style on all four sides.
        /// </summary>
        public TableBuilder SetBorder(Action<BorderBuilder> borderConfigure)
        {
            InitStyle();

            BorderBuilder bb = BorderBuilder.New();

            NewStyle s = (_tableContentRowStyleBuilder ?? StyleSheet.DefaultContentRowStyleBuilder(_tableStyleBuilder)).Build();
            bb.SetBorders(s.BorderLeft, s.BorderTop, s.BorderRight, s.BorderBottom);
            borderConfigure?.Invoke(bb);
            Border border = bb.Build(true);

            _tableStyleBuilder.SetBorderLeft(border.Left.LineWidth.Value,
                    border.Left.Stroke.Value,
                    border.Left.Color.Value);
            _tableStyleBuilder.SetBorderTop(border.Top.LineWidth.Value,
                    border.Top.Stroke.Value,
                    border.Top.Color.Value);
            _tableStyleBuilder.SetBorderRight(border.Right.LineWidth.Value,
                    border.Right.Stroke.Value,
                    border.Right.Color.Value);
            _tableStyleBuilder.SetBorderBottom(border.Bottom.LineWidth.Value,
                    border.Bottom.Stroke.Value,
                    border.Bottom.Color.Value);

            return this;
        }

        /// <summary>
        /// These overloads all end in SetBorderInternal; a missing color means black and a missing
        /// width means 1.
        /// </summary>
        public TableBuilder SetBorder(Stroke strokeStyle, Color color, float width) =>
                SetBorderInternal(strokeStyle, color, width);

        public TableBuilder SetBorder(Stroke strokeStyle, Color color) => SetBorderInternal(strokeStyle, color, 1);

        public TableBuilder SetBorder(Stroke strokeStyle = Stroke.Solid) => SetBorderInternal(strokeStyle);

        /// <summary>
        /// Applies the same width, stroke and color to all four table sides.
        /// </summary>
        internal TableBuilder SetBorderInternal(Stroke strokeStyle = Stroke.Solid,
            Color? color = null,
            float width = 1)
        {
            InitStyle();

            _tableStyleBuilder.SetBorderLeft(width, strokeStyle, color ?? Color.Black);
            _tableStyleBuilder.SetBorderTop(width, strokeStyle, color ?? Color.Black);
            _tableStyleBuilder.SetBorderRight(width, strokeStyle, color ?? Color.Black);
            _tableStyleBuilder.SetBorderBottom(width, strokeStyle, color ?? Color.Black);
            return this;
        }

        #endregion

        #region Build Internal Structure

        /// <summary>
        /// Builds each column builder into Columns, in order. A column gets a header cell when its
        /// header holds a non-empty text element or it is an image column; the first such column
        /// creates the header row, which is returned, and columns without headers get no cell. When
        /// no column qualifies the result is null.
        /// </summary>
        private TableRowBuilder BuildColumns()
        {
            TableRowBuilder headerRow = null;

            foreach (TableColumnBuilder col in ColumnsBuilder)
            {
                TableColumn colResult = null;

                // The index is the position the built column is about to take in Columns.
                int index = Columns.Count;
                col.SetIndex(index);

                if (col.Header != null && col.Header.Content.Any(el =>
                            el != null && ((string.Join("", (el as TextElementBuilder).Content) != "") || col.IsImageColumn)))
                {
                    if (headerRow == null)
                    {
                        headerRow = TableRowBuilder.New().SetRowType(TableRowType.Header);
                        headerRow.TableBuilder = this;
                    }

                    headerRow.AddCell(cell =>
                    {
                        // colResult is assigned inside the AddCell callback and read right after
                        // it, so this relies on AddCell running the callback before it returns.
                        colResult = col.Build();
                        cell.SetColumn(colResult);
                        cell.AddParagraphToCell(col.Header);
                    });
                }
                else
                {
                    colResult = col.Build();
                }

                Columns.Add(colResult);
            }

            return headerRow;
        }

        /// <summary>
        /// Picks the normal and alternate styles for one row. BuildStyle wraps a parent so the row
        /// inherits back color, padding and borders from it.
        /// </summary>
        private void PrepareRowCellsCurrentStyle(out StyleBuilder selectStyle, out StyleBuilder altStyle,
            TableRowBuilder row)
        {
            StyleBuilder BuildStyle(StyleBuilder parent) => StyleBuilder.New(parent)
                    .SetBackColor(Inherit.Parent)
                    .SetPaddingLeft(Inherit.Parent)
                    .SetPaddingTop(Inherit.Parent)
                    .SetPaddingRight(Inherit.Parent)
                    .SetPaddingBottom(Inherit.Parent)
                    .SetBorderLeft(Inherit.Parent)
                    .SetBorderTop(Inherit.Parent)
                    .SetBorderRight(Inherit.Parent)
                    .SetBorderBottom(Inherit.Parent);

            // A row with its own style uses it for both parities; otherwise the content and
            // alternate builders are wrapped.
            if (row.StyleBuilder == null)
            {
                selectStyle = BuildStyle(_tableContentRowStyleBuilder);
                altStyle = BuildStyle(_tableAltRowStyleBuilder);
            }
            else
            {
                selectStyle = altStyle = row.StyleBuilder;
            }

            // Header and footer rows take the header or footer style regardless of any row style,
            // for both parities.
            switch (row.RowType)
            {
                case TableRowType.Header:
                    selectStyle = altStyle = BuildStyle(_tableHeaderRowStyleBuilder);
                    break;
                case TableRowType.Footer:
                    selectStyle = altStyle = BuildStyle(_tableFooterRowStyleBuilder);
                    break;
            }
        }
        /// <summary>
        /// Builds every pending row in order. Each row first gets its index among built rows of its
        /// own type, then RowAdded runs, then the row's styles are chosen and its cells styled, and
        /// the built row is added to the list for its type.
        /// </summary>
        private void BuildRows()
        {
            int rowCount = 0;
            foreach (TableRowBuilder row in RowsBuilder)
            {
                if (row.RowType == TableRowType.Header)
                    row.SetIndex(HeaderRows.Count());
                else if (row.RowType == TableRowType.Footer)
                    row.SetIndex(FooterRows.Count());
                else
                    row.SetIndex(Rows.Count());
                RowAdded?.Invoke(row);
                PrepareRowCellsCurrentStyle(out StyleBuilder selectStyle, out StyleBuilder altStyle, row);

                int colCount = 0;
                foreach (TableCellBuilder tableCellBuilder in row.CellsBuilder)
                {
                    // Cells beyond the column count keep whatever style was chosen last.
                    if (colCount < row.TableBuilder.ColumnsBuilder.Count)
                    {
                        // A column style replaces both parities only when the row has no style of
                        // its own. The replacement is kept for the rest of the row, so later cells
                        // whose columns have no style also use it.
                        if (row.TableBuilder.ColumnsBuilder[colCount].StyleBuilder != null && row.StyleBuilder == null)
                        {
                            selectStyle = altStyle = row.TableBuilder.ColumnsBuilder[colCount].StyleBuilder;
                        }
                    }

                    // Parity counts every pending row, header and footer rows included: with one
                    // header row first, the first content row has rowCount 1 and takes the
                    // alternate style. A cell with its own style keeps it and gets the chosen
                    // style as parent instead.
                    if (rowCount % 2 == 0)
                    {
                        if (tableCellBuilder.StyleBuilder == null)
                            tableCellBuilder.ApplyStyle(selectStyle, false);
                        else
                            tableCellBuilder.StyleBuilder.SetParentStyle(selectStyle, true);
                    }
                    else
                    {
                        if (tableCellBuilder.StyleBuilder == null)
                            tableCellBuilder.ApplyStyle(altStyle, false);
                        else
                            tableCellBuilder.StyleBuilder.SetParentStyle(altStyle, true);
                    }

                    colCount++;
                }

                TableRow r = row.Build();

                switch (row.RowType)
                {
                    case TableRowType.Header:
                        HeaderRows.Add(r);
                        break;
                    case TableRowType.Footer:
                        FooterRows.Add(r);
                        break;
                    default:
                        Rows.Add(r);
                        break;
                }

                rowCount++;
            }

            // Pending rows are dropped once built, so only the built lists hold them.
            RowsBuilder.Clear();
        }

        #endregion

        /// <summary>
        /// Checks width settings after the columns are built; the table width must be non-negative.
        /// </summary>
        private void ValidateTableColumnsWidth()
        {
            Precondition.NotNegative(Width.Value);
            // Manual spread: walks the pages in order, each starting where the previous one ended.
            // A page that would run past the last column throws, a zero count fails BePositive,
            // and the percentage widths on one page may total at most 100 after rounding up. With
            // counts 3 and 2 and five columns whose first three are 40, 40 and 30 percent, the
            // first page totals 110 and throws.
            if (MultipageSpreadColumnsPerPage != null && MultipageSpreadColumnsPerPage.Count() > 0)
            {
                int idxOfFirstColumnOfCurrentPage = 0;
                foreach (uint columnsOnCurrentPage in MultipageSpreadColumnsPerPage)
                {
                    if (idxOfFirstColumnOfCurrentPage + columnsOnCurrentPage > Columns.Count())
                        throw new InvalidOperationException(
                                "Table.MultipageSpreadCount has to be equal to MultipageSpreadColumnsPerPage.Count.");
                    Precondition.BePositive(columnsOnCurrentPage);
                    float columnsWidthOnCurrentPage = 0;
                    for (int columnIndex = 0; columnIndex < columnsOnCurrentPage; columnIndex++)
                    {
                        if (Columns[idxOfFirstColumnOfCurrentPage + columnIndex].Width.Type ==
                                MeasurementUnit.Percent)
                            columnsWidthOnCurrentPage += Columns[idxOfFirstColumnOfCurrentPage + columnIndex].Width.Value;
                    }

                    if (Math.Ceiling(columnsWidthOnCurrentPage) > 100)
                        throw new InvalidOperationException("The width percentage value cannot be more than 100.");

                    idxOfFirstColumnOfCurrentPage += (int)columnsOnCurrentPage;
                }
            }
            else
            {
                // Without manual spread, the percent checks apply only when automatic spread is
                // off: a percentage table width and the sum of percentage column widths may each
                // be at most 100 after Math.Ceiling, so 99.5 passes while 100.2 rounds to 101 and
                // throws. Point widths are left out of the sum.
                if (!AutomaticMultipageSpreadMode)
                {
                    if ((Width.Type == MeasurementUnit.Percent && Math.Ceiling(Width.Value) > 100) ||
                            (Math.Ceiling(
                                    Columns.Sum(col => col.Width.Type == MeasurementUnit.Percent
                                            ? col.Width.Value
                                            : 0)) >
                                    100))
                        throw new ArgumentOutOfRangeException("Width",
                                "The width percentage value cannot be more than 100.");
                }
            }
        }

        /// <summary>
        /// Sets the parent table for all rows in table
        /// </summary>
        private void PrepareObjects(Table table)
        {
            // Links content rows first, then header rows, then footer rows; OnRowAdded runs in
            // that order.
            foreach (TableRow row in Rows)
            {
                row.Table = table;
                row.Table?.OnRowAdded(row);
            }
            foreach (TableRow row in HeaderRows)
            {
                row.Table = table;
                row.Table?.OnRowAdded(row);
            }
            foreach (TableRow row in FooterRows)
            {
                row.Table = table;
                row.Table?.OnRowAdded(row);
            }

        }

        /// <summary>
        /// Fills table-level values from a style without overriding explicit ones. If margins
        /// exist, only null sides are filled; if none exist, all four come from the style, and a
        /// negative style margin throws through the margin setters' checks.
        /// </summary>
        internal void ApplyStyle(NewStyle style)
        {
            if (Margins.HasValue)
            {
                if (Margins.Value.Left.IsNull())
                    SetMarginLeft(style.MarginLeft);
                if (Margins.Value.Top.IsNull())
                    SetMarginTop(style.MarginTop);
                if (Margins.Value.Right.IsNull())
                    SetMarginRight(style.MarginRight);
                if (Margins.Value.Bottom.IsNull())
                    SetMarginBottom(style.MarginBottom);
            }
            else
            {
                SetMarginLeft(style.MarginLeft);
                SetMarginTop(style.MarginTop);
                SetMarginRight(style.MarginRight);
                SetMarginBottom(style.MarginBottom);
            }

            // Alignment, page break and keep-with-next take the style's value only when still
            // unset.
            if (!Alignment.HasValue)
                Alignment = style.HorizontalAlignment;
            if (!ContentItemBuilder.PageBreak.HasValue)
                ContentItemBuilder.PageBreak = style.PageBreak;
            if (!ContentItemBuilder.KeepWithNext.HasValue)
                ContentItemBuilder.KeepWithNext = style.KeepWithNext;

            // Starts from the table style builder's current borders and replaces any side whose
            // width is unset with the style's side; with no border at all, every side comes from
            // the style. Each style side must hold width, stroke and color, since .Value is read.
            BorderBuilder bb = BorderBuilder.New();
            InitStyle();
            var s = _tableStyleBuilder.Build();
            bb.SetBorders(s.BorderLeft, s.BorderTop, s.BorderRight, s.BorderBottom);

            if (Border.HasValue)
            {
                if (!Border.Value.Left.Width.HasValue)
                    bb.SetLeftBorder(style.BorderLeft.LineWidth.Value,
                            style.BorderLeft.Stroke.Value,
                            style.BorderLeft.Color.Value);
                if (!Border.Value.Top.Width.HasValue)
                    bb.SetTopBorder(style.BorderTop.LineWidth.Value,
                            style.BorderTop.Stroke.Value,
                            style.BorderTop.Color.Value);
                if (!Border.Value.Right.Width.HasValue)
                    bb.SetRightBorder(style.BorderRight.LineWidth.Value,
                            style.BorderRight.Stroke.Value,
                            style.BorderRight.Color.Value);
                if (!Border.Value.Bottom.Width.HasValue)
                    bb.SetBottomBorder(style.BorderBottom.LineWidth.Value,
                            style.BorderBottom.Stroke.Value,
                            style.BorderBottom.Color.Value);
            }
            else
            {
                bb.SetLeftBorder(style.BorderLeft.LineWidth.Value,
                        style.BorderLeft.Stroke.Value,
                        style.BorderLeft.Color.Value);
                bb.SetTopBorder(style.BorderTop.LineWidth.Value, style.BorderTop.Stroke.Value, style.BorderTop.Color.Value);
                bb.SetRightBorder(style.BorderRight.LineWidth.Value,
                        style.BorderRight.Stroke.Value,
                        style.BorderRight.Color.Value);
                bb.SetBottomBorder(style.BorderBottom.LineWidth.Value,
                        style.BorderBottom.Stroke.Value,
                        style.BorderBottom.Color.Value);
            }

            // The merged border is written through the Border setter and then side by side into
            // the table style builder.
            Border = bb.Build(true);
            _tableStyleBuilder.SetBorderLeft(bb.Left);
            _tableStyleBuilder.SetBorderTop(bb.Top);
            _tableStyleBuilder.SetBorderRight(bb.Right);
            _tableStyleBuilder.SetBorderBottom(bb.Bottom);
        }

        /// <summary>
        /// Copies style values into fields of the formatting that are still unset, so explicit
        /// settings win.
        /// </summary>
        internal static void ApplyStyleToFormatting(NewStyle style, TableCellFormatting formatting)
        {
            if (!formatting.MarginLeft.HasValue)
                formatting.MarginLeft = style.MarginLeft;
            if (!formatting.MarginTop.HasValue)
                formatting.MarginTop = style.MarginTop;
            if (!formatting.MarginRight.HasValue)
                formatting.MarginRight = style.MarginRight;
            if (!formatting.MarginBottom.HasValue)
                formatting.MarginBottom = style.MarginBottom;

            if (!formatting.HorizontalAlignment.HasValue)
                formatting.HorizontalAlignment = style.HorizontalAlignment;
            if (!formatting.VerticalAlignment.HasValue)
                formatting.VerticalAlignment = style.VerticalAlignment;

            if (!formatting.PaddingLeft.HasValue)
                formatting.PaddingLeft = style.PaddingLeft;
            if (!formatting.PaddingTop.HasValue)
                formatting.PaddingTop = style.PaddingTop;
            if (!formatting.PaddingRight.HasValue)
                formatting.PaddingRight = style.PaddingRight;
            if (!formatting.PaddingBottom.HasValue)
                formatting.PaddingBottom = style.PaddingBottom;

            // Borders are copied side by side as new BorderSide values built from the style's
            // width, stroke and color.
            if (!formatting.BorderLeft.HasValue)
                formatting.BorderLeft = new BorderSide(style.BorderLeft.LineWidth,
                        style.BorderLeft.Stroke,
                        style.BorderLeft.Color);
            if (!formatting.BorderTop.HasValue)
                formatting.BorderTop = new BorderSide(style.BorderTop.LineWidth,
                        style.BorderTop.Stroke,
                        style.BorderTop.Color);
            if (!formatting.BorderRight.HasValue)
                formatting.BorderRight = new BorderSide(style.BorderRight.LineWidth,
                        style.BorderRight.Stroke,
                        style.BorderRight.Color);
            if (!formatting.BorderBottom.HasValue)
                formatting.BorderBottom = new BorderSide(style.BorderBottom.LineWidth,
                        style.BorderBottom.Stroke,
                        style.BorderBottom.Color);

            if (!formatting.BackColor.HasValue)
                formatting.BackColor = style.BackColor;
            // Overflow comes from the style's paragraph overflow setting.
            if (!formatting.TextOverflowAction.HasValue)
                formatting.TextOverflowAction = style.ParagraphTextOverflowAction;

            // Font name, path and encoding count as unset when null or empty, so an empty string
            // is replaced by the style's value.
            if (String.IsNullOrEmpty(formatting.FontName))
                formatting.FontName = style.FontName;
            if (String.IsNullOrEmpty(formatting.FontPath))
                formatting.FontPath = style.FontPath;
            if (!formatting.FontBold.HasValue)
                formatting.FontBold = style.FontBold;
            if (!formatting.FontColor.HasValue)
                formatting.FontColor = style.FontColor;
            if (String.IsNullOrEmpty(formatting.FontEncodingName))
                formatting.FontEncodingName = style.FontEncodingName;
            if (!formatting.FontItalic.HasValue)
                formatting.FontItalic = style.FontItalic;
            if (!formatting.FontOblique.HasValue)
                formatting.FontOblique = style.FontOblique;
            if (!formatting.FontSize.HasValue)
                formatting.FontSize = style.FontSize;
            if (!formatting.FontStrikethrough.HasValue)
                formatting.FontStrikethrough = style.FontStrikethrough;
            if (!formatting.FontStrikethroughColor.HasValue)
                formatting.FontStrikethroughColor = style.FontStrikethroughColor;
            if (!formatting.FontUnderline.HasValue)
                formatting.FontUnderline = style.FontUnderline;
            if (!formatting.FontUnderlineColor.HasValue)
                formatting.FontUnderlineColor = style.FontUnderlineColor;

            // Minimum height comes from the style's table-cell minimum height.
            if (!formatting.MinHeight.HasValue)
                formatting.MinHeight = style.TableCellMinHeight;
        }

        /// <summary>
        /// These three wrappers fix the target formatting so they can be passed as callbacks to the
        /// style factory or called directly.
        /// </summary>
        internal void ApplyAltRowStyle(NewStyle style) => ApplyStyleToFormatting(style, _tableAltRowFormatting);

        internal void ApplyFooterRowStyle(NewStyle style) => ApplyStyleToFormatting(style, _tableFooterRowFormatting);

        internal void ApplyHeaderRowStyle(NewStyle style) => ApplyStyleToFormatting(style, _tableHeaderRowFormatting);

        /// <summary>
        /// Without a table style in the set, the table style derives from the container's style;
        /// with one, it derives from that table style but takes its border from the parent.
        /// </summary>
        private StyleBuilder GetCurrentTableStyle(StyleBuilder style, StyleSet styleSet)
        {
            return styleSet.TableStyle == null
                    ? StyleBuilder.New(style)
                    : StyleBuilder.New(styleSet.TableStyle).SetBorder(Inherit.Parent);
        }

        /// <summary>
        /// Turns the builder state into a Table. Order matters: style builders are completed and
        /// parented first, their values are pushed into the formatting objects, columns and the
        /// header row are built, then the pending rows, and only then are width and spread settings
        /// checked.
        /// </summary>
        internal IContentItem Build()
        {
            // Built lists are cleared only when column builders exist, so a builder loaded from a
            // Table with no column builders keeps the table's columns and header and footer rows;
            // Rows is not cleared here.
            if (ColumnsBuilder.Count > 0)
            {
                Columns.Clear();
                HeaderRows.Clear();
                FooterRows.Clear();
            }

            InitStyle();

            // No content style: a clone of the table style is used, or the stylesheet default if
            // there is no table style. An explicit style with no parent, or one created
            // automatically, is parented to the table style and made to inherit its back color; an
            // explicit style that already has a parent is left alone.
            if (_tableContentRowStyleBuilder == null)
            {
                _tableContentRowStyleBuilder = _tableStyleBuilder == null
                        ? StyleSheet.DefaultContentRowStyleBuilder(null)
                        : _tableStyleBuilder.Clone();
            }
            else if (_tableContentRowStyleBuilder.ParentBuilder == null || IsAutomaticallyInitializedContentRowStyle)
            {
                _tableContentRowStyleBuilder
                        .SetParentStyle(_tableStyleBuilder, false)
                        .SetBackColor(Inherit.Parent);
            }

            // Without an alternate style, alternate rows get a clone of the content style and
            // therefore look the same; otherwise the alternate style is parented to the content
            // style.
            if (_tableAltRowStyleBuilder == null)
            {
                _tableAltRowStyleBuilder = _tableContentRowStyleBuilder.Clone();
            }
            else
            {
                _tableAltRowStyleBuilder.SetParentStyle(_tableContentRowStyleBuilder, false);
            }

            // A missing header style is created here, parented to the table style only when the
            // builder has a container.
            if (_tableHeaderRowStyleBuilder == null)
            {
                if (_builderContainer == null)
                    _tableHeaderRowStyleBuilder = StyleSheet.DefaultTableHeaderStyleBuilder(null);
                else
                    _tableHeaderRowStyleBuilder = StyleSheet.DefaultTableHeaderStyleBuilder(_tableStyleBuilder);
            }

            // this should always call SetParentStyle, otherwise header can not inherit from initialized table _styleBuilder
            _tableHeaderRowStyleBuilder.SetParentStyle(_tableStyleBuilder, true);

            // A missing footer style is created without a parent, then attached to the table style
            // below.
            if (_tableFooterRowStyleBuilder == null)
            {
                if (_builderContainer == null)
                    _tableFooterRowStyleBuilder = StyleSheet.DefaultTableFooterStyleBuilder(null);
                else
                    _tableFooterRowStyleBuilder = StyleSheet.DefaultTableFooterStyleBuilder(null);
            }

            _tableFooterRowStyleBuilder.SetParentStyle(_tableStyleBuilder, true);

            // Resolved table and header borders are copied into their formatting objects; footer
            // and alternate borders arrive through ApplyFooterRowStyle and ApplyAltRowStyle.
            _tableFormatting.BorderLeft = _tableStyleBuilder.GetBorder().Left;
            _tableFormatting.BorderTop = _tableStyleBuilder.GetBorder().Top;
            _tableFormatting.BorderRight = _tableStyleBuilder.GetBorder().Right;
            _tableFormatting.BorderBottom = _tableStyleBuilder.GetBorder().Bottom;

            _tableHeaderRowFormatting.BorderLeft = _tableHeaderRowStyleBuilder.GetBorder().Left;
            _tableHeaderRowFormatting.BorderTop = _tableHeaderRowStyleBuilder.GetBorder().Top;
            _tableHeaderRowFormatting.BorderRight = _tableHeaderRowStyleBuilder.GetBorder().Right;
            _tableHeaderRowFormatting.BorderBottom = _tableHeaderRowStyleBuilder.GetBorder().Bottom;

            // Style resolution: a section's style factory, if any, applies the table style and the
            // built alternate, header and footer styles; without a factory the four styles are
            // applied directly. Areas follow the same steps, and a table with neither uses the
            // direct path.
            if (_sectionBuilder != null)
            {
                _styleFactory = _sectionBuilder.GetStyleFactory();
                if (_styleFactory != null)
                {
                    _styleFactory.ApplyStyle(_tableStyleBuilder, this);

                    _styleFactory.ApplyStyle(_styleFactory.BuildStyle(_tableAltRowStyleBuilder, this),
                            ApplyAltRowStyle);
                    _styleFactory.ApplyStyle(_styleFactory.BuildStyle(_tableHeaderRowStyleBuilder, this),
                            ApplyHeaderRowStyle);
                    _styleFactory.ApplyStyle(_styleFactory.BuildStyle(_tableFooterRowStyleBuilder, this),
                            ApplyFooterRowStyle);
                }
                else
                {
                    ApplyStyle(_tableStyleBuilder.Build());
                    ApplyAltRowStyle(_tableAltRowStyleBuilder.Build());
                    ApplyHeaderRowStyle(_tableHeaderRowStyleBuilder.Build());
                    ApplyFooterRowStyle(_tableFooterRowStyleBuilder.Build());
                }
            }
            else if (_areaBuilder != null)
            {
                _styleFactory = _areaBuilder.GetStyleFactory();
                if (_styleFactory != null)
                {
                    _styleFactory.ApplyStyle(_tableStyleBuilder, this);

                    _styleFactory.ApplyStyle(_styleFactory.BuildStyle(_tableAltRowStyleBuilder, this),
                            ApplyAltRowStyle);
                    _styleFactory.ApplyStyle(_styleFactory.BuildStyle(_tableHeaderRowStyleBuilder, this),
                            ApplyHeaderRowStyle);
                    _styleFactory.ApplyStyle(_styleFactory.BuildStyle(_tableFooterRowStyleBuilder, this),
                            ApplyFooterRowStyle);
                }
                else
                {
                    ApplyStyle(_tableStyleBuilder.Build());
                    ApplyAltRowStyle(_tableAltRowStyleBuilder.Build());
                    ApplyHeaderRowStyle(_tableHeaderRowStyleBuilder.Build());
                    ApplyFooterRowStyle(_tableFooterRowStyleBuilder.Build());
                }
            }
            else
            {
                ApplyStyle(_tableStyleBuilder.Build());
                ApplyAltRowStyle(_tableAltRowStyleBuilder.Build());
                ApplyHeaderRowStyle(_tableHeaderRowStyleBuilder.Build());
                ApplyFooterRowStyle(_tableFooterRowStyleBuilder.Build());
            }

            // A table outside any section or area, or whose parent had no factory, gets the
            // default factory for the final formatting step.
            if (_styleFactory == null)
                _styleFactory = StyleFactory.CreateDefaultStyleFactory();

            // The final formatting replaces the one filled so far.
            _tableFormatting = _styleFactory.GenerateFinalFormatting(_tableStyleBuilder.Build(), _tableFormatting);

            // Content formatting is built fresh from the content style; unlike the other row
            // formattings it is not kept on the builder.
            TableCellFormatting contentFormatting = new TableCellFormatting();
            ApplyStyleToFormatting(_tableContentRowStyleBuilder.Build(), contentFormatting);

            // Columns are built before rows, so the header row made from column headers is added
            // to HeaderRows ahead of any explicit header row, and when it exists BuildRows numbers
            // explicit header rows from 1.
            TableRowBuilder headerRow = BuildColumns();

            if (headerRow != null)
            {
                int colCount = 0;
                foreach (TableCellBuilder cell in headerRow.CellsBuilder)
                {
                    StyleBuilder cellStyle;
                    // Each header cell takes its column's style when one exists, else a wrapper
                    // over the header style that inherits its back color. colCount counts header
                    // cells, and header cells exist only for columns with header content.
                    if (ColumnsBuilder[colCount].StyleBuilder != null)
                        cellStyle = ColumnsBuilder[colCount].StyleBuilder;
                    else
                        cellStyle = StyleBuilder.New(_tableHeaderRowStyleBuilder).SetBackColor(Inherit.Parent);

                    cell.ApplyStyle(cellStyle);
                    colCount++;
                }

                HeaderRows.Add(headerRow.Build());
            }

            BuildRows();

            // With no spread of either kind, and every column having a positive width not given in
            // percent, the table width becomes the sum of the column widths in points; columns of
            // 100 and 150 points give 250. With no columns at all, All is true and the width
            // becomes 0.
            if (!AutomaticMultipageSpreadMode && MultipageSpreadColumnsPerPage == null)
            {
                if (Columns.All(col => !col.Width.IsNull() && col.Width.Value > 0 &&
                        col.Width.Type != MeasurementUnit.Percent))
                {
                    Width = Columns.Sum(col => col.Width.Point);
                }
            }

            // Checked after the automatic width so the computed value is validated too.
            ValidateTableColumnsWidth();

            // Page break and keep-with-next fall back to the default style when neither the
            // builder nor an applied style set them.
            Table result = new Table(_tableFormatting,
                contentFormatting,
                _tableAltRowFormatting,
                _tableHeaderRowFormatting,
                _tableFooterRowFormatting,
                ContentItemBuilder.PageBreak.HasValue ? ContentItemBuilder.PageBreak.Value : StyleSheet.DefaultStyle().PageBreak,
                    ContentItemBuilder.KeepWithNext.HasValue ? ContentItemBuilder.KeepWithNext.Value : StyleSheet.DefaultStyle().KeepWithNext,
                TableName,
                MultipageSpreadColumnsPerPage,
                Columns,
                Rows,
                HeaderRows,
                FooterRows,
                ShowHeaders,
                RepeatHeaders,
                PartialTableBorders,
                AutomaticMultipageSpreadMode,
                Width,
                Height,
                ColumnCreated,
                null,
                RowLayout,
                CellAdded,
                CellFormating);
            // Rows get their table reference only after the Table exists.
            PrepareObjects(result);
            // Validation runs unless there is a manual spread with two or more page counts.
            if (result.MultipageSpreadColumnsPerPage == null ||
                    (result.MultipageSpreadColumnsPerPage != null && result.MultipageSpreadColumnsPerPage.Count < 2))
                result.Validate("Build");

            return result;
        }

        /// <summary>
        /// Widest left border among the first cells of the content rows; with no content rows it is
        /// 0, and header and footer rows are not considered.
        /// </summary>
        internal float GetWidthOfLeftTableBorder()
        {
            if (Rows.Count > 0)
            {
                return Rows.Max(row => row.Cells[0].Style.Border.Value.Left.Width.Value);
            }

            return 0;
        }

        /// <summary>
        /// Same for the right border of each content row's last cell.
        /// </summary>
        internal float GetWidthOfRightTableBorder()
        {
            if (Rows.Count > 0)
            {
                return Rows.Max(row => row.Cells[row.Cells.Count - 1].Style.Border.Value.Right.Width.Value);
            }

            return 0;
        }
    }
}
