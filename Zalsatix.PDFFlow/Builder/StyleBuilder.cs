/*
 * Collects style settings through chained setters and resolves them into a NewStyle. Any setting
 * left unset is filled from a parent style or from the document default style. Each builder points
 * either to a parent builder or to a finished parent NewStyle. Building first turns the parent
 * builder chain into a NewStyle by recursion; BuildStyle then copies the missing values from it
 * into this builder's own fields and passes them to the NewStyle constructor. Many settings sit in
 * Inheritable wrappers, whose Inherit mode picks between the parent's value and the default
 * style's value when the builder's own value is unset; the paragraph, table, stack-flow and image
 * build methods rewrite those modes first. Building writes the resolved values back into the
 * fields, so a builder that has been built keeps them and does not inherit them afresh later.
 */
namespace Zalsatix.PDFFlow.Builder
{
	using Models.Content;
	using Models.Enumerations;
	using Models.Shared;
	using System;

	/// <summary>
	/// The class which allows to build the style
	/// </summary>
	public sealed class StyleBuilder
	{
		#region Inaccesible collection properties

		/// <summary>
		/// An empty string marks the name, path and encoding as unset. BuildStyle then takes them
		/// from the parent style, and GetFont takes them from the default style.
		/// </summary>
		private string FontName { get; set; } = string.Empty;
		private string FontPath { get; set; } = string.Empty;
		private string FontEncodingName { get; set; } = string.Empty;

		/// <summary>
		/// NaN marks the size as unset, because any real float could be a chosen size. BuildStyle
		/// and GetFont test it with float.IsNaN.
		/// </summary>
		private float FontSize { get; set; } = float.NaN;

		/// <summary>
		/// Color.None marks the font color as unset, so a color equal to Color.None can never
		/// override the parent's color.
		/// </summary>
		private Color FontColor { get; set; } = Color.None;

		/// <summary>
		/// Holds Color.None until a cell strikethrough color is given. SetCellStrikethrough(Stroke)
		/// passes it on unchanged.
		/// </summary>
		private Color CellStrikethroughColor { get; set; } = Color.None;

		/// <summary>
		/// The setters change Inheritable through its Value and Inherit members, so the wrapper is
		/// shared by reference, which is why Clone builds new ones. With Inherit.Default, an unset
		/// back color comes from the default style, not from the parent.
		/// </summary>
		internal Inheritable<Color?> BackColor { get; private set; } = new Inheritable<Color?>(null, Inherit.Default);

		/// <summary>
		/// XUnit.Null marks a margin as unset. Margins start in Inherit.Default, so an unset margin
		/// takes the document default rather than the parent's margin, unless SetMargin or a side
		/// setter switches it to Inherit.Parent.
		/// </summary>
		private Inheritable<XUnit> MarginLeft { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);
		private Inheritable<XUnit> MarginTop { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);
		private Inheritable<XUnit> MarginRight { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);
		private Inheritable<XUnit> MarginBottom { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);

		/// <summary>
		/// Each side starts with width, stroke and color all unset. FillBorderSideEmptyProperties
		/// later fills each of the three parts separately.
		/// </summary>
		private Inheritable<BorderSide> BorderLeft { get; set; } = new Inheritable<BorderSide>(new BorderSide(XUnit.Null, null, null), Inherit.Default);
		private Inheritable<BorderSide> BorderTop { get; set; } = new Inheritable<BorderSide> (new BorderSide(XUnit.Null, null, null), Inherit.Default);
		private Inheritable<BorderSide> BorderRight { get; set; } = new Inheritable<BorderSide>(new BorderSide(XUnit.Null, null, null), Inherit.Default);
		private Inheritable<BorderSide> BorderBottom { get; set; } = new Inheritable<BorderSide> (new BorderSide(XUnit.Null, null, null), Inherit.Default);

		/// <summary>
		/// Paddings use the same XUnit.Null marker and the same default-first rule as margins.
		/// </summary>
		private Inheritable<XUnit> PaddingLeft { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);
		private Inheritable<XUnit> PaddingTop { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);
		private Inheritable<XUnit> PaddingRight { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);
		private Inheritable<XUnit> PaddingBottom { get; set; } = new Inheritable<XUnit>(XUnit.Null, Inherit.Default);

		/// <summary>
		/// Line settings have no Inheritable mode and resolve only from the parent style.
		/// XUnit.Null and Color.None mark them as unset.
		/// </summary>
		private XUnit LineWidth { get; set; } = XUnit.Null;

		private Color LineColor { get; set; } = Color.None;

		private XUnit LineLength { get; set; } = XUnit.Null;

		/// <summary>
		/// Readable from outside the builder before building. It holds XUnit.Null until it is set
		/// or until BuildStyle copies the parent's value.
		/// </summary>
		internal XUnit TableCellMinHeight { get; private set; } = XUnit.Null;

		/// <summary>
		/// NaN marks line spacing and first-line indent as unset, as with FontSize.
		/// </summary>
		private float LineSpacing { get; set; } = float.NaN;

		private float FirstLineIndent { get; set; } = float.NaN;

		/// <summary>
		/// A null value means unset; the Inherit mode then chooses between the parent style and the
		/// default style in BuildStyle.
		/// </summary>
		private Inheritable<bool?> KeepWithNext { get; set; } = new Inheritable<bool?>(null, Inherit.Default);

		private Inheritable<PageBreak?> PageBreak { get; set; } = new Inheritable<PageBreak?>(null, Inherit.Default);

		/// <summary>
		/// Unlike margins and borders, every list setting starts in Inherit.Parent. A nested
		/// paragraph therefore picks up the enclosing list's type, bullet, numbering and indent
		/// unless told otherwise.
		/// </summary>
		private Inheritable<ListType?> ListType { get; set; } = new Inheritable<ListType?>(null, Inherit.Parent);
		private Inheritable<ListBullet?> ListBullet { get; set; } = new Inheritable<ListBullet?>(null, Inherit.Parent);
		private Inheritable<NumerationStyle?> ListNumeration { get; set; } = new Inheritable<NumerationStyle?>(null, Inherit.Parent);
		private Inheritable<float?> ListLevelLeftIndent { get; set; } = new Inheritable<float?>(null, Inherit.Parent);
		private Inheritable<uint?> ListLevel { get; set; } = new Inheritable<uint?>(null, Inherit.Parent);
		private Inheritable<bool?> ListHierarchicNumeration { get; set; } = new Inheritable<bool?>(null, Inherit.Parent);

		/// <summary>
		/// XUnit.Null here can survive building: BuildStyle copies the parent's value, which may
		/// itself be null, and NewStyle receives it as it is.
		/// </summary>
		private XUnit StackFlowWidth { get; set; } = XUnit.Null;
		private XUnit StackFlowHeight { get; set; } = XUnit.Null;

		private XUnit StackFlowSpacingLeft { get; set; } = XUnit.Null;
		private XUnit StackFlowSpacingTop { get; set; } = XUnit.Null;
		private XUnit StackFlowSpacingRight { get; set; } = XUnit.Null;
		private XUnit StackFlowSpacingBottom { get; set; } = XUnit.Null;		
		#endregion

		/// <summary>
		/// Returns a builder with the same settings, the same parent builder and parent style, and
		/// new Inheritable wrappers. MemberwiseClone alone would share the wrappers, and because
		/// the setters change them in place, changing the clone would change the original.
		/// </summary>
		public StyleBuilder Clone()
		{
			var clone = (StyleBuilder)this.MemberwiseClone();

			// Fields that are only ever reassigned, never changed through members, are carried
			// over by MemberwiseClone. Only the Inheritable wrappers need new instances.
			clone.BackColor = new Inheritable<Color?>(this.BackColor);

			clone.MarginLeft = new Inheritable<XUnit>(this.MarginLeft);
			clone.MarginTop = new Inheritable<XUnit>(this.MarginTop);
			clone.MarginRight = new Inheritable<XUnit>(this.MarginRight);
			clone.MarginBottom = new Inheritable<XUnit>(this.MarginBottom);

			// Each border side gets a new Inheritable holding a new BorderSide, rebuilt from its
			// width, stroke and color, and keeps the side's Inherit mode.
			clone.BorderLeft = new Inheritable<BorderSide>(new BorderSide(this.BorderLeft.Value.LineWidth, this.BorderLeft.Value.Stroke, this.BorderLeft.Value.Color), this.BorderLeft.Inherit);
			clone.BorderTop = new Inheritable<BorderSide>(new BorderSide(this.BorderTop.Value.LineWidth, this.BorderTop.Value.Stroke, this.BorderTop.Value.Color), this.BorderTop.Inherit);
			clone.BorderRight = new Inheritable<BorderSide>(new BorderSide(this.BorderRight.Value.LineWidth, this.BorderRight.Value.Stroke, this.BorderRight.Value.Color), this.BorderRight.Inherit);
			clone.BorderBottom = new Inheritable<BorderSide>(new BorderSide(this.BorderBottom.Value.LineWidth, this.BorderBottom.Value.Stroke, this.BorderBottom.Value.Color), this.BorderBottom.Inherit);

			clone.PaddingLeft = new Inheritable<XUnit>(this.PaddingLeft);
			clone.PaddingTop = new Inheritable<XUnit>(this.PaddingTop);
			clone.PaddingRight = new Inheritable<XUnit>(this.PaddingRight);
			clone.PaddingBottom = new Inheritable<XUnit>(this.PaddingBottom);

			clone.KeepWithNext = new Inheritable<bool?>(this.KeepWithNext);
			clone.PageBreak = new Inheritable<Models.Enumerations.PageBreak?>(this.PageBreak);

			clone.ListType = new Inheritable<ListType?>(this.ListType);
			clone.ListLevelLeftIndent = new Inheritable<float?>(this.ListLevelLeftIndent);
			clone.ListLevel = new Inheritable<uint?>(this.ListLevel);
			clone.ListNumeration = new Inheritable<NumerationStyle?>(this.ListNumeration);
			clone.ListBullet = new Inheritable<ListBullet?>(this.ListBullet);
			clone.ListHierarchicNumeration = new Inheritable<bool?>(this.ListHierarchicNumeration);
			clone.ListEnabled = this.ListEnabled;

			return clone;
		}

		#region Style builder inheritance

		/// <summary>
		/// Used for builders whose parent is an already built NewStyle. Such a builder has no
		/// ParentBuilder, so building it does not recurse.
		/// </summary>
		private StyleBuilder(NewStyle parent)
		{
			this.ParentStyle = parent;
		}

		private StyleBuilder(StyleBuilder parent)
		{
			this.ParentBuilder = parent;
		}

		/// <summary>
		/// Internal entry point for a builder based directly on a finished style.
		/// </summary>
		internal static StyleBuilder New(NewStyle parent)
		{
			return new StyleBuilder(parent);
		}

		/// <summary>
		/// With no parent, the new builder is based on the document default style as a finished
		/// NewStyle, not on a default builder.
		/// </summary>
		public static StyleBuilder New(StyleBuilder parent = null)
		{
			return parent == null ? new StyleBuilder(DefaultStyle) : new StyleBuilder(parent);
		}

		//The default document style can not have inheritance, so do not add unnecessary default things to the style
		private static NewStyle DefaultStyle => UserUtils.StyleSheet.DefaultStyle();

		/// <summary>
		/// Set at construction or by each build from ParentBuilder. BuildStyle reads it and
		/// requires it to be non-null.
		/// </summary>
		private NewStyle ParentStyle { get; set; }

		/// <summary>
		/// The direct parent in the builder chain. When it is present, every build overwrites
		/// ParentStyle with the result of building this parent.
		/// </summary>
		internal StyleBuilder ParentBuilder { get; private set; }

		/// <summary>
		/// Detects a loop in the chain of parent style builders. The parent chain must always be a list, so any intersection is an error.
		/// </summary>
		/// <returns>
		/// true if the chain of parents is longer than 100 builders, i.e. it probably contains a loop
		/// </returns>
		private bool RecDetect()
		{
			// With k ancestors the loop runs k+1 times, because the last step reaches null; depth
			// ends at k+1, so a chain of 100 or more ancestors is reported as a loop. A real cycle
			// never reaches null, so depth passes 100 and the method returns true.
			int depth = 0;
			StyleBuilder par = this;
			do
			{
				par = par.ParentBuilder;
				depth++;
				if (depth > 100)
				{
					return true;
				}
			}
			while (par != null);

			return false;
		}

		/// <summary>
		/// Sets the parent style. Nothing changes if the specified style is already in the parent chain.
		/// If toTop is false, which is the default behavior, the specified style replaces the direct parent.
		/// If toTop is true, the specified style is attached to the end of the parent chain; if that forms a loop, the default style builder is attached instead.
		/// </summary>
		/// <param name="builder">A style builder with the style which must become a parent</param>
		/// <param name="toTop">If true, the new parent becomes at the top of the parent chain. If false, the new parent becomes a direct parent.</param>
		internal StyleBuilder SetParentStyle(StyleBuilder builder, bool toTop = false)
		{
			StyleBuilder current;

			current = this;
			// Walks from this builder up the chain. If the candidate is this builder or any
			// ancestor, the chain is returned unchanged; Equals is not overridden here, so the
			// comparison is by reference. This stops a direct loop through this chain.
			do
			{
				if (current.Equals(builder))
					return this;

				current = current.ParentBuilder;
			} while (current != null);

			// The check above cannot see a loop through the candidate's own ancestors, for example
			// when this builder is already an ancestor of the candidate. Attaching at the root and
			// then running RecDetect catches that case.
			if (toTop)
			{
				current = this;
				while (current != null)
				{
					if (current.ParentBuilder == null)
					{
						current.ParentBuilder = builder;
						if (RecDetect())
						{
							// The detected cycle runs through the link just made at the root, so
							// replacing it with the sheet's default style builder removes the
							// loop.
							current.ParentBuilder = UserUtils.StyleSheet.DefaultStyleBuilder();
						}
						break;
					}
					current = current.ParentBuilder;
				}
			}
			else
			{
				// Replaces only the direct parent, so the previous parent and its ancestors drop
				// out of this chain. A null builder passes the check above and clears the parent.
				this.ParentBuilder = builder;
			}
			return this;
		}

		/// <summary>
		/// Sets the direct parent style.
		/// </summary>
		/// <param name="style">The style.</param>
		internal StyleBuilder SetParentStyle(NewStyle style)
		{
			// Sets only the finished parent style. An existing ParentBuilder still takes
			// precedence, because each build overwrites ParentStyle from it.
			this.ParentStyle = style;
			return this;
		}

		/// <summary>
		/// Gets a value indicating whether this style builder has the parent style.
		/// </summary>
		internal bool HasParentStyle => this.ParentBuilder != null || this.ParentStyle != null;
		#endregion

		#region Style builder properties

		#region Font builder properties
		/// <summary>
		/// Stores the name as given. Null or empty leaves the name unset, because BuildStyle and
		/// GetFont both test it with string.IsNullOrEmpty.
		/// </summary>
		public StyleBuilder SetFontName(string name)
		{
			FontName = name; return this;
		}

		public StyleBuilder SetFontPath(string path)
		{
			FontPath = path; return this;
		}

		public StyleBuilder SetFontEncodingName(string encoding)
		{
			FontEncodingName = encoding; return this;
		}

		/// <summary>
		/// Passing NaN leaves the size unset, to be inherited.
		/// </summary>
		public StyleBuilder SetFontSize(float size)
		{
			FontSize = size; return this;
		}

		/// <summary>
		/// Null means unset, and BuildStyle then fills it from the parent. Unlike FontOblique and
		/// FontBold, this one can be read internally.
		/// </summary>
		internal bool? FontItalic { get; set; }
		public StyleBuilder SetFontItalic(bool italic = true)
		{
			FontItalic = italic; return this;
		}

		private bool? FontOblique { get; set; }
		public StyleBuilder SetFontOblique(bool oblique = true)
		{
			FontOblique = oblique; return this;
		}

		private bool? FontBold { get; set; }
		public StyleBuilder SetFontBold(bool bold = true)
		{
			FontBold = bold; return this;
		}

		public StyleBuilder SetFontColor(Color color)
		{
			FontColor = color; return this;
		}

		private Stroke? FontUnderline { get; set; }
		private Color? FontUnderlineColor { get; set; }
		/// <summary>
		/// Underline stroke and color are stored separately. A stroke without a color gets this
		/// builder's resolved font color in BuildStyle, while an unset stroke takes both stroke and
		/// color from the parent.
		/// </summary>
		public StyleBuilder SetFontUnderline(Stroke stroke, Color color)
		{
			FontUnderline = stroke;
			FontUnderlineColor = color;
			return this;
		}

		public StyleBuilder SetFontUnderline(Stroke stroke)
		{
			FontUnderline = stroke; return this;
		}

		/// <summary>
		/// Keeps any stroke already set here; if there is none, default(Stroke) is stored together
		/// with the color. That marks the underline as set, so the parent's underline is no longer
		/// inherited.
		/// </summary>
		public StyleBuilder SetFontUnderline(Color color)
		{
			return this.SetFontUnderline(FontUnderline ?? default, color);
		}

		private Stroke? FontStrikethrough { get; set; }
		private Color? FontStrikethroughColor { get; set; }
		/// <summary>
		/// Every strikethrough setter stores stroke and color together, so whenever
		/// FontStrikethrough has a value its color has one too. BuildStyle relies on this when it
		/// reads FontStrikethroughColor.Value.
		/// </summary>
		public StyleBuilder SetFontStrikethrough(Stroke stroke, Color color)
		{
			FontStrikethrough = stroke;
			FontStrikethroughColor = color;
			return this;
		}

		/// <summary>
		/// The color falls back to a strikethrough color already set here, and otherwise to
		/// FontColor, which is Color.None if no font color has been set yet.
		/// </summary>
		public StyleBuilder SetFontStrikethrough(Stroke stroke)
		{
			return this.SetFontStrikethrough(stroke, FontStrikethroughColor ?? FontColor);
		}

		public StyleBuilder SetFontStrikethrough(Color color)
		{
			return this.SetFontStrikethrough(FontStrikethrough ?? default, color);
		}

		/// <summary>
		/// Copies every font field through the setters. Color is set before the strikethrough and
		/// underline calls, so a strikethrough without its own color falls back to the new font
		/// color, not an older one. When the font's strikethrough or underline color is None, a
		/// color set earlier on this builder is kept.
		/// </summary>
		public StyleBuilder SetFont(FontBuilder fontBuilder)
		{
			var font = fontBuilder.Build();
			SetFontBold(font.Bold);
			SetFontColor(font.Color);
			SetFontEncodingName(font.EncodingName);
			SetFontItalic(font.Italic);
			SetFontName(font.Name);
			SetFontOblique(font.Oblique);
			SetFontPath(font.Path);
			SetFontSize(font.Size);

			// On the font, None means no explicit color, so only the stroke is passed on.
			if (font.StrikethroughColor == Color.None)
				SetFontStrikethrough(font.Strikethrough);
			else
				SetFontStrikethrough(font.Strikethrough, font.StrikethroughColor);

			if (font.UnderlineColor == Color.None)
				SetFontUnderline(font.Underline);
			else
				SetFontUnderline(font.Underline, font.UnderlineColor);

			return this;
		}
		#endregion Font builder properties

		#region Table cell text builder properties
		/// <summary>
		/// A null flag leaves the whole cell strikethrough group open to inheritance in BuildStyle.
		/// </summary>
		private bool? IsCellStrikethrough { get; set; }
		private Stroke? CellStrikethrough { get; set; }

		/// <summary>
		/// Sets the stroke of cell strikethrough. It switches on strikethrough automatically.
		/// </summary>
		/// <param name="stroke">The stroke of cell strikethrough.</param>
		public StyleBuilder SetCellStrikethrough(Stroke stroke, Color color)
		{
			this.IsCellStrikethrough = true;
			this.CellStrikethrough = stroke;
			this.CellStrikethroughColor = color;
			return this;
		}

		/// <summary>
		/// Sets whether strikethrough is used. If it never set it is inherited from parent style.
		/// </summary>
		/// <param name="enabled">Flag indicating whether strikethrough is used.</param>
		public StyleBuilder SetCellStrikethrough(bool enabled)
		{
			this.IsCellStrikethrough = enabled;
			return this;
		}

		/// <summary>
		/// Sets the stroke of cell strikethrough.
		/// </summary>
		/// <param name="stroke">The stroke of cell strikethrough.</param>
		public StyleBuilder SetCellStrikethrough(Stroke stroke)
		{
			// Without a color set earlier, this passes Color.None.
			return this.SetCellStrikethrough(stroke, this.CellStrikethroughColor);
		}

		/// <summary>
		/// Sets the color of cell strikethrough.
		/// </summary>
		/// <param name="color">The color of cell strikethrough.</param>
		public StyleBuilder SetCellStrikethrough(Color color)
		{
			// Without a stroke set earlier, default(Stroke) is stored, and it then counts as a set
			// stroke.
			return this.SetCellStrikethrough(this.CellStrikethrough ?? default, color);
		}

		/// <summary>
		/// Sets only the value. The Inherit mode, Default from the start, matters only while the
		/// value is null.
		/// </summary>
		public StyleBuilder SetBackColor(Color color)
		{
			this.BackColor.Value = color;
			return this;
		}

		/// <summary>
		/// Accepts null, which opens the back color to inheritance again; the public overload
		/// cannot do that.
		/// </summary>
		internal StyleBuilder SetBackColor(Color? color)
		{
			this.BackColor.Value = color;
			return this;
		}

		/// <summary>
		/// Inherit.Parent makes an unset back color come from the parent style, and Inherit.Default
		/// makes it come from the document default style. Neither has any effect once a color is
		/// set.
		/// </summary>
		public StyleBuilder SetBackColor(Inherit inherit)
		{
			this.BackColor.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Null leaves justification to the parent style.
		/// </summary>
		private bool? JustifyAlignment { get; set; }
		public StyleBuilder SetJustifyAlignment(bool isJustify)
		{
			this.JustifyAlignment = isJustify;
			return this;
		}

		/// <summary>
		/// Readable internally before building. GetAlignment returns it unchanged, so it reflects
		/// only this builder's own setting until a build fills it.
		/// </summary>
		internal HorizontalAlignment? HorizontalAlignment { get; private set; }
		public StyleBuilder SetHorizontalAlignment(HorizontalAlignment horizontalAlignment)
		{
			this.HorizontalAlignment = horizontalAlignment;
			return this;
		}

		/// <summary>
		/// Accepts null to clear the alignment, so that the parent's alignment applies again.
		/// </summary>
		internal StyleBuilder SetHorizontalAlignment(HorizontalAlignment? horizontalAlignment)
		{
			this.HorizontalAlignment = horizontalAlignment;
			return this;
		}

		internal VerticalAlignment? VerticalAlignment { get; private set; }
		public StyleBuilder SetVerticalAlignment(VerticalAlignment verticalAlignment)
		{
			this.VerticalAlignment = verticalAlignment;
			return this;
		}

		/// <summary>
		/// Returns null only when no margin side is set. If any side is set, the Box carries
		/// XUnit.Null for the others. It reads this builder's values alone, so after a build it
		/// returns the resolved margins.
		/// </summary>
		internal Box? GetMargins()
		{
			if (this.MarginLeft.Value == XUnit.Null &&
			this.MarginTop.Value == XUnit.Null &&
			this.MarginRight.Value == XUnit.Null &&
			this.MarginBottom.Value == XUnit.Null)
			{
				return null;
			}
			return new Box(this.MarginLeft.Value, this.MarginTop.Value, this.MarginRight.Value, this.MarginBottom.Value);
		}

		/// <summary>
		/// Built from the raw sides, which before a build may lack width, stroke or color. The
		/// final true is passed to Border as given.
		/// </summary>
		internal Border GetBorder()
		{
			return new Border(this.BorderLeft.Value, this.BorderTop.Value, this.BorderRight.Value, this.BorderBottom.Value, true);
		}

		internal HorizontalAlignment? GetAlignment()
		{
			return this.HorizontalAlignment;
		}

		/// <summary>
		/// Before BuildStyle this is null unless a color was set here.
		/// </summary>
		internal Color? GetBackgroundColor()
		{
			return this.BackColor.Value;
		}

		/// <summary>
		/// Goes through GetFont, so the FontBuilder sees default-style values, not parent values,
		/// for everything left unset.
		/// </summary>
		internal FontBuilder GetFontBuilder()
		{
			return FontBuilder.FromFont(this.GetFont());
		}

		/// <summary>
		/// Fills every unset font field from the document default style and ignores parent
		/// builders, so its result can differ from the font of the built style. The underline and
		/// strikethrough colors count only when their stroke is also set here; otherwise the
		/// default style's color is used.
		/// </summary>
		internal Font GetFont()
		{
			return new Font((string.IsNullOrEmpty(this.FontName) ? DefaultStyle.FontName : this.FontName),
				(float.IsNaN(this.FontSize) ? DefaultStyle.FontSize : this.FontSize),
				this.FontItalic ?? DefaultStyle.FontItalic,
				true,
				this.FontBold ?? DefaultStyle.FontBold,
				true,
				this.FontOblique ?? DefaultStyle.FontOblique,
				true,
				(this.FontColor == Color.None ? DefaultStyle.FontColor : FontColor),
				this.FontUnderline ?? DefaultStyle.FontUnderline,
				this.FontUnderline.HasValue && this.FontUnderlineColor.HasValue ? this.FontUnderlineColor.Value : DefaultStyle.FontUnderlineColor,
				this.FontStrikethrough ?? DefaultStyle.FontStrikethrough,
				this.FontStrikethrough.HasValue && this.FontStrikethroughColor.HasValue ? this.FontStrikethroughColor.Value : DefaultStyle.FontStrikethroughColor,
				string.IsNullOrEmpty(this.FontEncodingName) ? DefaultStyle.FontEncodingName : this.FontEncodingName,
				string.IsNullOrEmpty(this.FontPath) ? DefaultStyle.FontPath : this.FontPath);
		}

		#endregion Table cell text builder properties

		#region Box builder properties
		/// <summary>
		/// Sets the Inherit mode on all four sides and leaves the values untouched, so sides that
		/// are already set keep their value.
		/// </summary>
		public StyleBuilder SetMargin(Inherit inherit)
		{
			SetMarginLeft(inherit);
			SetMarginTop(inherit);
			SetMarginRight(inherit);
			SetMarginBottom(inherit);
			return this;
		}

		/// <summary>
		/// Stores the margin. Passing XUnit.Null opens the side to inheritance again.
		/// </summary>
		public StyleBuilder SetMarginLeft(XUnit marginLeft)
		{
			this.MarginLeft.Value = marginLeft;
			return this;
		}

		public StyleBuilder SetMarginLeft(Inherit inherit)
		{
			this.MarginLeft.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetMarginTop(XUnit marginTop)
		{
			this.MarginTop.Value = marginTop;
			return this;
		}

		public StyleBuilder SetMarginTop(Inherit inherit)
		{
			this.MarginTop.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetMarginRight(XUnit marginRight)
		{
			this.MarginRight.Value = marginRight;
			return this;
		}

		public StyleBuilder SetMarginRight(Inherit inherit)
		{
			this.MarginRight.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetMarginBottom(XUnit marginBottom)
		{
			this.MarginBottom.Value = marginBottom;
			return this;
		}

		public StyleBuilder SetMarginBottom(Inherit inherit)
		{
			this.MarginBottom.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Seeds a BorderBuilder with the current four sides, lets the callback change it, then
		/// writes the built sides back. A null callback just rebuilds the current sides. The sides'
		/// Inherit modes are not touched.
		/// </summary>
		public StyleBuilder SetBorder(Action<BorderBuilder> borderConfigure)
		{
			var left = this.BorderLeft.Value;
			var top = this.BorderTop.Value;
			var right = this.BorderRight.Value;
			var bottom = this.BorderBottom.Value;
			var builder = BorderBuilder.New()
				.SetLeftBorder(left.Width, left.Stroke, left.Color)
				.SetTopBorder(top.Width, top.Stroke, top.Color)
				.SetRightBorder(right.Width, right.Stroke, right.Color)
				.SetBottomBorder(bottom.Width, bottom.Stroke, bottom.Color);

			borderConfigure?.Invoke(builder);
			var border = builder.Build(true);

			this.BorderLeft.Value = border.Left;
			this.BorderTop.Value = border.Top;
			this.BorderRight.Value = border.Right;
			this.BorderBottom.Value = border.Bottom;
			return this;
		}

		/// <summary>
		/// Applies the same width, stroke and color to all four sides through the per-side setters,
		/// so each side is validated. Null arguments leave those parts unset.
		/// </summary>
		public StyleBuilder SetBorder(XUnit? width, Stroke? stroke, Color? color)
		{
			this.SetBorderLeft(width, stroke, color);
			this.SetBorderTop(width, stroke, color);
			this.SetBorderRight(width, stroke, color);
			this.SetBorderBottom(width, stroke, color);
			return this;
		}

		/// <summary>
		/// Changes only the width of each side; each side keeps its own stroke and color.
		/// </summary>
		public StyleBuilder SetBorderWidth(XUnit width)
		{
			this.SetBorderLeftWidth(width);
			this.SetBorderTopWidth(width);
			this.SetBorderRightWidth(width);
			this.SetBorderBottomWidth(width);
			return this;
		}

		public StyleBuilder SetBorderStroke(Stroke stroke)
		{
			this.SetBorderLeftStroke(stroke);
			this.SetBorderTopStroke(stroke);
			this.SetBorderRightStroke(stroke);
			this.SetBorderBottomStroke(stroke);
			return this;
		}

		/// <summary>
		/// Changes only the strokes, one per side, and keeps the widths and colors.
		/// </summary>
		public StyleBuilder SetBorderStroke(Stroke left, Stroke top, Stroke right, Stroke bottom)
		{
			this.SetBorderLeftStroke(left);
			this.SetBorderTopStroke(top);
			this.SetBorderRightStroke(right);
			this.SetBorderBottomStroke(bottom);
			return this;
		}

		public StyleBuilder SetBorderColor(Color color)
		{
			this.SetBorderLeftColor(color);
			this.SetBorderTopColor(color);
			this.SetBorderRightColor(color);
			this.SetBorderBottomColor(color);
			return this;
		}

		/// <summary>
		/// Sets the Inherit mode of all four sides without touching their values.
		/// </summary>
		public StyleBuilder SetBorder(Inherit inherit)
		{
			this.SetBorderLeft(inherit);
			this.SetBorderTop(inherit);
			this.SetBorderRight(inherit);
			this.SetBorderBottom(inherit);
			return this;
		}

		/// <summary>
		/// Replaces the whole side, so a null part here discards an earlier value. The new side is
		/// then passed to Validate with this method's name; the stroke and color setters below do
		/// not make that call.
		/// </summary>
		public StyleBuilder SetBorderLeft(XUnit ? width, Stroke ? stroke, Color ? color)
		{
			this.BorderLeft.Value = new BorderSide(width, stroke, color);
			this.BorderLeft.Value.Validate("SetBorderLeft");
			return this;
		}

		public StyleBuilder SetBorderLeft(Inherit inherit)
		{
			this.BorderLeft.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Keeps stroke and color, replaces the width, then validates the side.
		/// </summary>
		public StyleBuilder SetBorderLeftWidth(XUnit width)
		{
			this.BorderLeft.Value = new BorderSide (width, this.BorderLeft.Value.Stroke, this.BorderLeft.Value.Color);
			this.BorderLeft.Value.Validate("SetBorderLeftWidth");
			return this;
		}

		/// <summary>
		/// Casts to XUnit and goes through the validated XUnit overload.
		/// </summary>
		public StyleBuilder SetBorderLeftWidth(float width)
		{
			return SetBorderLeftWidth((XUnit)width);
		}

		public StyleBuilder SetBorderLeftStroke(Stroke stroke)
		{
			this.BorderLeft.Value = new BorderSide(this.BorderLeft.Value.LineWidth, stroke, this.BorderLeft.Value.Color);
			return this;
		}

		public StyleBuilder SetBorderLeftColor(Color color)
		{
			this.BorderLeft.Value = new BorderSide(this.BorderLeft.Value.LineWidth, this.BorderLeft.Value.Stroke, color);
			return this;
		}

		/// <summary>
		/// Copies the three parts into a new BorderSide without calling Validate.
		/// </summary>
		internal StyleBuilder SetBorderLeft(BorderSide side)
		{
			this.BorderLeft.Value = new BorderSide(side.LineWidth, side.Stroke, side.Color);
			return this;
		}

		public StyleBuilder SetBorderTop(XUnit? width, Stroke? stroke, Color? color)
		{
			this.BorderTop.Value = new BorderSide(width, stroke, color);
			this.BorderTop.Value.Validate("SetBorderTop");
			return this;
		}

		public StyleBuilder SetBorderTop(Inherit inherit)
		{
			this.BorderTop.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetBorderTopWidth(XUnit width)
		{
			this.BorderTop.Value = new BorderSide(width, this.BorderTop.Value.Stroke, this.BorderTop.Value.Color);
			this.BorderTop.Value.Validate("SetBorderTopWidth");
			return this;
		}

		public StyleBuilder SetBorderTopWidth(float width)
		{
			return SetBorderTopWidth((XUnit)width);
		}

		public StyleBuilder SetBorderTopStroke(Stroke stroke)
		{
			this.BorderTop.Value = new BorderSide(this.BorderTop.Value.LineWidth, stroke, this.BorderTop.Value.Color);
			return this;
		}

		public StyleBuilder SetBorderTopColor(Color color)
		{
			this.BorderTop.Value = new BorderSide(this.BorderTop.Value.LineWidth, this.BorderTop.Value.Stroke, color);
			return this;
		}

		internal StyleBuilder SetBorderTop(BorderSide side)
		{
			this.BorderTop.Value = new BorderSide(side.LineWidth, side.Stroke, side.Color);
			return this;
		}

		public StyleBuilder SetBorderRight(XUnit ? width, Stroke ? stroke, Color ? color)
		{
			this.BorderRight.Value = new BorderSide(width, stroke, color);
			this.BorderRight.Value.Validate("SetBorderRight");
			return this;
		}

		public StyleBuilder SetBorderRight(Inherit inherit)
		{
			this.BorderRight.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetBorderRightWidth(XUnit width)
		{
			this.BorderRight.Value = new BorderSide(width, this.BorderRight.Value.Stroke, this.BorderRight.Value.Color);
			this.BorderRight.Value.Validate("SetBorderRightWidth");
			return this;
		}

		public StyleBuilder SetBorderRightWidth(float width)
		{
			return SetBorderRightWidth((XUnit)width);
		}

		public StyleBuilder SetBorderRightStroke(Stroke stroke)
		{
			this.BorderRight.Value = new BorderSide(this.BorderRight.Value.LineWidth, stroke, this.BorderRight.Value.Color);
			return this;
		}

		public StyleBuilder SetBorderRightColor(Color color)
		{
			this.BorderRight.Value = new BorderSide(this.BorderRight.Value.LineWidth, this.BorderRight.Value.Stroke, color);
			return this;
		}

		internal StyleBuilder SetBorderRight(BorderSide side)
		{
			this.BorderRight.Value = new BorderSide(side.LineWidth, side.Stroke, side.Color);
			return this;
		}

		public StyleBuilder SetBorderBottom(XUnit ? width, Stroke ? stroke, Color ? color)
		{
			this.BorderBottom.Value = new BorderSide(width, stroke, color);
			this.BorderBottom.Value.Validate("SetBorderBottom");
			return this;
		}

		public StyleBuilder SetBorderBottom(Inherit inherit)
		{
			this.BorderBottom.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetBorderBottomWidth(XUnit width)
		{
			this.BorderBottom.Value = new BorderSide(width, this.BorderBottom.Value.Stroke, this.BorderBottom.Value.Color);
			this.BorderBottom.Value.Validate("SetBorderBottomWidth");
			return this;
		}

		public StyleBuilder SetBorderBottomWidth(float width)
		{
			return SetBorderBottomWidth((XUnit)width);
		}

		public StyleBuilder SetBorderBottomStroke(Stroke stroke)
		{
			this.BorderBottom.Value = new BorderSide(this.BorderBottom.Value.LineWidth, stroke, this.BorderBottom.Value.Color);
			return this;
		}

		public StyleBuilder SetBorderBottomColor(Color color)
		{
			this.BorderBottom.Value = new BorderSide(this.BorderBottom.Value.LineWidth, this.BorderBottom.Value.Stroke, color);
			return this;
		}

		internal StyleBuilder SetBorderBottom(BorderSide side)
		{
			this.BorderBottom.Value = new BorderSide(side.LineWidth, side.Stroke, side.Color);
			return this;
		}

		/// <summary>
		/// Reports whether the left border width is still unset after following inheritance. In
		/// Inherit.Default only this builder's width counts. In Inherit.Parent an unset width is
		/// looked up in ParentBuilder recursively. The first builder that has a width, or that is
		/// in Default mode, decides. A builder without a ParentBuilder returns true even if it has
		/// a ParentStyle.
		/// </summary>
		internal bool IsNotSetupBorderLeftWidth()
		{
			if(this.BorderLeft.Inherit == Inherit.Default)
			{
				return !this.BorderLeft.Value.Width.HasValue;
			}
			else
			{
				if (!this.BorderLeft.Value.Width.HasValue)
				{
					if (this.ParentBuilder == null)
						return true;
					return this.ParentBuilder.IsNotSetupBorderLeftWidth();
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Same walk as for the left side, applied to the top width.
		/// </summary>
		internal bool IsNotSetupBorderTopWidth()
		{
			if (this.BorderTop.Inherit == Inherit.Default)
			{
				return !this.BorderTop.Value.Width.HasValue;
			}
			else
			{
				if (!this.BorderTop.Value.Width.HasValue)
				{
					if (this.ParentBuilder == null)
						return true;
					return this.ParentBuilder.IsNotSetupBorderTopWidth();
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Same walk as for the left side, applied to the right width.
		/// </summary>
		internal bool IsNotSetupBorderRightWidth()
		{
			if (this.BorderRight.Inherit == Inherit.Default)
			{
				return !this.BorderRight.Value.Width.HasValue;
			}
			else
			{
				if (!this.BorderRight.Value.Width.HasValue)
				{
					if (this.ParentBuilder == null)
						return true;
					return this.ParentBuilder.IsNotSetupBorderRightWidth();
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Same walk as for the left side, applied to the bottom width.
		/// </summary>
		internal bool IsNotSetupBorderBottomWidth()
		{
			if (this.BorderBottom.Inherit == Inherit.Default)
			{
				return !this.BorderBottom.Value.Width.HasValue;
			}
			else
			{
				if (!this.BorderBottom.Value.Width.HasValue)
				{
					if (this.ParentBuilder == null)
						return true;
					return this.ParentBuilder.IsNotSetupBorderBottomWidth();
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Same rule as GetMargins: returns null only when all four paddings are unset.
		/// </summary>
		internal Box? GetPaddings()
		{
			if (this.PaddingLeft.Value == XUnit.Null &&
			this.PaddingTop.Value == XUnit.Null &&
			this.PaddingRight.Value == XUnit.Null &&
			this.PaddingBottom.Value == XUnit.Null)
			{
				return null;
			}
			return new Box(this.PaddingLeft.Value, this.PaddingTop.Value, this.PaddingRight.Value, this.PaddingBottom.Value);
		}

	
		/// <summary>
		/// Sets the Inherit mode on all four paddings and leaves their values untouched.
		/// </summary>
		public StyleBuilder SetPadding(Inherit inherit)
		{
			SetPaddingLeft(inherit);
			SetPaddingTop(inherit);
			SetPaddingRight(inherit);
			SetPaddingBottom(inherit);
			return this;
		}

		public StyleBuilder SetPaddingLeft(XUnit paddingLeft)
		{
			this.PaddingLeft.Value = paddingLeft;
			return this;
		}

		public StyleBuilder SetPaddingLeft(Inherit inherit)
		{
			PaddingLeft.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetPaddingTop(XUnit paddingTop)
		{
			this.PaddingTop.Value = paddingTop;
			return this;
		}

		public StyleBuilder SetPaddingTop(Inherit inherit)
		{
			PaddingTop.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetPaddingRight(XUnit paddingRight)
		{
			this.PaddingRight.Value = paddingRight;
			return this;
		}

		public StyleBuilder SetPaddingRight(Inherit inherit)
		{
			PaddingRight.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetPaddingBottom(XUnit paddingBottom)
		{
			this.PaddingBottom.Value = paddingBottom;
			return this;
		}

		public StyleBuilder SetPaddingBottom(Inherit inherit)
		{
			PaddingBottom.Inherit = inherit;
			return this;
		}
		#endregion

		#region Shape builder properties

		/// <summary>
		/// Line settings inherit from the parent only while unset. Passing XUnit.Null opens the
		/// width to inheritance again.
		/// </summary>
		public StyleBuilder SetLineWidth(XUnit width)
		{
			this.LineWidth = width;
			return this;
		}

		/// <summary>
		/// There is no separate unset marker here: default(Stroke) counts as unset, so setting that
		/// value still yields the parent's stroke after building.
		/// </summary>
		private Stroke LineStroke { get; set; }
		public StyleBuilder SetLineStroke(Stroke stroke)
		{
			this.LineStroke = stroke;
			return this;
		}

		public StyleBuilder SetLineColor(Color color)
		{
			this.LineColor = color;
			return this;
		}

		public StyleBuilder SetLineLength(XUnit lineLength)
		{
			this.LineLength = lineLength;
			return this;
		}

		/// <summary>
		/// Public setter for a property that is read internally. Passing XUnit.Null makes it
		/// inherit again.
		/// </summary>
		public StyleBuilder SetTableCellMinHeight(XUnit height)
		{
			this.TableCellMinHeight = height;
			return this;
		}

		#endregion Shape builder properties

		#region Paragraph builder properties

		/// <summary>
		/// Passing NaN leaves line spacing to the parent style.
		/// </summary>
		public StyleBuilder SetLineSpacing(float lineSpacing)
		{
			this.LineSpacing = lineSpacing;
			return this;
		}

		public StyleBuilder SetFirstLineIndent(float indent)
		{
			this.FirstLineIndent = indent;
			return this;
		}

		/// <summary>
		/// Null until set; when unset, it comes from the parent style in BuildStyle.
		/// </summary>
		private TextDirection? TextDirection { get; set; }
		public StyleBuilder SetTextDirection(TextDirection textDirection)
		{
			this.TextDirection = textDirection;
			return this;
		}

		/// <summary>
		/// A set value takes precedence over the Inherit mode. The mode only chooses the source
		/// while the value is unset.
		/// </summary>
		public StyleBuilder SetKeepWithNext(bool keepWithNext = true)
		{
			this.KeepWithNext.Value = keepWithNext;
			return this;
		}

		public StyleBuilder SetKeepWithNext(Inherit inherit)
		{
			this.KeepWithNext.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetPageBreak(PageBreak pageBreak)
		{
			this.PageBreak.Value = pageBreak;
			return this;
		}

		public StyleBuilder SetPageBreak(Inherit inherit)
		{
			this.PageBreak.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Readable internally. When unset, BuildStyle takes the parent's overflow action.
		/// </summary>
		internal TextOverflowAction? ParagraphTextOverflowAction { get; private set; }
		public StyleBuilder SetParagraphTextOverflowAction(TextOverflowAction overflowAction)
		{
			this.ParagraphTextOverflowAction = overflowAction;
			return this;
		}

		#endregion Paragraph builder properties

		#region List paragraph builders

		/// <summary>
		/// Sets type and bullet and enables the list. A numeration set earlier stays stored.
		/// </summary>
		public StyleBuilder SetListTypeBulleted(ListBullet bullet)
		{
			ListType.Value = Models.Enumerations.ListType.Bulleted;
			ListBullet.Value = bullet;
			SetListEnabled();
			return this;
		}

		/// <summary>
		/// Sets type and numeration and enables the list. A bullet set earlier stays stored.
		/// </summary>
		public StyleBuilder SetListTypeNumbered(NumerationStyle numeration)
		{
			ListType.Value = Models.Enumerations.ListType.Numbered;
			ListNumeration.Value = numeration;
			SetListEnabled();
			return this;
		}

		public StyleBuilder SetListType(Inherit inherit)
		{
			this.ListType.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Changes the mode only; the paragraph build forces all list modes back to Inherit.Parent.
		/// </summary>
		public StyleBuilder SetListNumeration(Inherit inherit)
		{
			this.ListNumeration.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetListBullet(Inherit inherit)
		{
			this.ListBullet.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Stored as a nullable float; it is inherited while unset.
		/// </summary>
		public StyleBuilder SetListLevelLeftIndent(float indent)
		{
			this.ListLevelLeftIndent.Value = indent;
			return this;
		}

		public StyleBuilder SetListLevelLeftIndent(Inherit inherit)
		{
			this.ListLevelLeftIndent.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Read back through GetListLevel, which follows parent builders while the level is unset.
		/// </summary>
		public StyleBuilder SetListLevel(uint level)
		{
			ListLevel.Value = level;
			return this;
		}

		/// <summary>
		/// The list level set here, or inherited from the parent builders while the level inherits
		/// from the parent; null when none is set.
		/// </summary>
		internal uint? GetListLevel() =>
			ListLevel.Value ?? (ListLevel.Inherit == Inherit.Parent ? ParentBuilder?.GetListLevel() : null);

		/// <summary>
		/// Example: a child with no level, in Inherit.Parent, whose parent has level 2, gets 2 from
		/// GetListLevel; in Inherit.Default it gets null.
		/// </summary>
		public StyleBuilder SetListLevel(Inherit inherit)
		{
			ListLevel.Inherit = inherit;
			return this;
		}

		public StyleBuilder SetListHierarchicNumeration(bool hierarchicNumeration)
		{
			this.ListHierarchicNumeration.Value = hierarchicNumeration;
			return this;
		}

		public StyleBuilder SetListHierarchicNumeration(Inherit inherit)
		{
			this.ListHierarchicNumeration.Inherit = inherit;
			return this;
		}

		/// <summary>
		/// Set only by the list type setters and never inherited in BuildStyle, so a builder ends
		/// with false unless it, or the builder it was cloned from, enabled the list.
		/// </summary>
		internal bool? ListEnabled { get; set; }
		private StyleBuilder SetListEnabled(bool isEnabled = true)
		{
			this.ListEnabled = isEnabled;
			return this;
		}

		#endregion List paragraph builders

		#region Stack flow builder properties

		/// <summary>
		/// The stack flow setters are internal. Passing XUnit.Null opens a value to inheritance
		/// again.
		/// </summary>
		internal StyleBuilder SetStackFlowWidth(XUnit width)
		{
			this.StackFlowWidth = width;
			return this;
		}
		internal StyleBuilder SetStackFlowHeight(XUnit height)
		{
			this.StackFlowHeight = height;
			return this;
		}

		internal StyleBuilder SetStackFlowSpacingLeft(XUnit left)
		{
			this.StackFlowSpacingLeft = left;
			return this;
		}

		internal StyleBuilder SetStackFlowSpacingTop(XUnit top)
		{
			this.StackFlowSpacingTop = top;
			return this;
		}

		internal StyleBuilder SetStackFlowSpacingRight(XUnit right)
		{
			this.StackFlowSpacingRight = right;
			return this;
		}

		internal StyleBuilder SetStackFlowSpacingBottom(XUnit bottom)
		{
			this.StackFlowSpacingBottom = bottom;
			return this;
		}

		/// <summary>
		/// Sets all four spacings in one call, with no checks.
		/// </summary>
		internal StyleBuilder SetStackFlowSpacing(XUnit left, XUnit top, XUnit right, XUnit bottom)
		{
			this.StackFlowSpacingLeft = left;
			this.StackFlowSpacingTop = top;
			this.StackFlowSpacingRight = right;
			this.StackFlowSpacingBottom = bottom;
			return this;
		}

		/// <summary>
		/// Null inherits from the parent and may stay null after building.
		/// </summary>
		private StackFlowOrientation? StackFlowOrientation { get; set; }
		internal StyleBuilder SetStackFlowOrientation(StackFlowOrientation orientation)
		{
			this.StackFlowOrientation = orientation;
			return this;
		}

		#endregion Stack flow builder properties

		#endregion Style builder properties

		#region StyleBuilder fill

		/// <summary>
		/// Gives a builder with no parent of either kind the sheet's default builder as its parent,
		/// or the table default builder when forTable is set. A builder that has only a ParentStyle
		/// is left alone.
		/// </summary>
		private void PrepareParent(bool forTable = false)
		{
			if (ParentBuilder == null && ParentStyle == null)
			{
				ParentBuilder = forTable ? UserUtils.StyleSheet.DefaultTableStyleBuilder() : UserUtils.StyleSheet.DefaultStyleBuilder();
			}
		}

		/// <summary>
		/// Attaches a default parent if needed, builds the parent chain with plain Build by
		/// recursion, then resolves this builder against the result.
		/// </summary>
		internal NewStyle Build()
		{
			PrepareParent();
			if (ParentBuilder != null)
				this.ParentStyle = ParentBuilder.Build();
			return this.BuildStyle();
		}

		

		/// <summary>
		/// Selects which side FillBorderSideEmptyProperties reads from the parent and default
		/// styles.
		/// </summary>
		private enum BorderSideType
		{
			Left,
			Top,
			Right,
			Bottom
		}

		/// <summary>
		/// Resolves width, stroke and color separately. Each uses its own value first; if that is
		/// unset and the side inherits from the parent, it uses the parent's part, falling back to
		/// the default style's part when the parent lacks it; otherwise it uses the default style's
		/// part. Example: a side with only a color, in Inherit.Parent, whose parent has width 1 and
		/// no stroke, gets width 1, the default stroke and its own color.
		/// </summary>
		private BorderSide FillBorderSideEmptyProperties(Inheritable<BorderSide> side, BorderSideType sideType)
		{
			var parentBorderSide = this.ParentStyle.BorderLeft;
			var defaultBorderSide = DefaultStyle.BorderLeft;
			switch (sideType)
			{
				case BorderSideType.Left:
					{
						parentBorderSide = this.ParentStyle.BorderLeft;
						defaultBorderSide = DefaultStyle.BorderLeft;
						break;
					}
				case BorderSideType.Top:
					{
						parentBorderSide = this.ParentStyle.BorderTop;
						defaultBorderSide = DefaultStyle.BorderTop;
						break;
					}
				case BorderSideType.Right:
					{
						parentBorderSide = this.ParentStyle.BorderRight;
						defaultBorderSide = DefaultStyle.BorderRight;
						break;
					}
				case BorderSideType.Bottom:
					{
						parentBorderSide = this.ParentStyle.BorderBottom;
						defaultBorderSide = DefaultStyle.BorderBottom;
						break;
					}
			}

			// Width uses Width.HasValue to test whether it is set and LineWidth for the value.
			XUnit? lineWidth = side.Value.Width.HasValue ? side.Value.LineWidth : (side.Inherit == Inherit.Parent && parentBorderSide.Width.HasValue ? parentBorderSide.LineWidth ?? defaultBorderSide.LineWidth : defaultBorderSide.LineWidth);
			Stroke? lineStroke = side.Value.Stroke ?? (side.Inherit == Inherit.Parent ? parentBorderSide.Stroke ?? defaultBorderSide.Stroke : defaultBorderSide.Stroke);
			Color? lineColor = side.Value.Color ?? (side.Inherit == Inherit.Parent ? parentBorderSide.Color ?? defaultBorderSide.Color : defaultBorderSide.Color);
			return new BorderSide(lineWidth, lineStroke, lineColor);
		}

		/// <summary>
		/// Fills this builder's unset fields in place from ParentStyle and the default style, then
		/// creates the NewStyle. ParentStyle must already be set, which every Build method
		/// arranges. Each nullable read with .Value at the end must be filled by then, and the
		/// resolved parent style supplies those values.
		/// </summary>
		private NewStyle BuildStyle()
		{
			if (string.IsNullOrEmpty(this.FontName) && string.IsNullOrEmpty(this.FontPath)) //If both font name and path are not specified, then both are inherited
			{
				this.FontName = this.ParentStyle.FontName;
				this.FontPath = this.ParentStyle.FontPath;
			}
			if (string.IsNullOrEmpty(this.FontEncodingName))
				this.FontEncodingName = this.ParentStyle.FontEncodingName;

			this.FontSize = float.IsNaN(this.FontSize) ? this.ParentStyle.FontSize : this.FontSize;
			if (!this.FontItalic.HasValue)
				this.FontItalic = this.ParentStyle.FontItalic;
			if (!this.FontOblique.HasValue)
				this.FontOblique = this.ParentStyle.FontOblique;
			if (!this.FontBold.HasValue)
				this.FontBold = this.ParentStyle.FontBold;
			this.FontColor = this.FontColor == Color.None ? this.ParentStyle.FontColor : this.FontColor;

			// Underline stroke and color come from the parent together when the stroke is unset
			// here, so a color set here without a stroke is replaced by the parent's.
			if (!FontUnderline.HasValue)
			{
				FontUnderline = this.ParentStyle.FontUnderline;
				FontUnderlineColor = this.ParentStyle.FontUnderlineColor;
			}
			else if (!FontUnderlineColor.HasValue)
			{ //In this case font underline line color is bound to the font color by default
				FontUnderlineColor = this.FontColor;
			}

			// Strikethrough comes from the parent as a stroke-and-color pair. The setters always
			// store both together, so no binding to the font color is needed, unlike underline.
			if (!FontStrikethrough.HasValue)
			{
				FontStrikethrough = this.ParentStyle.FontStrikethrough;
				FontStrikethroughColor = this.ParentStyle.FontStrikethroughColor;
			}

			#region Table cell style
			// The cell strikethrough flag, stroke and colour are taken from the parent as one
			// group, and only when the flag is unset. A stroke or colour set here without the flag
			// is replaced by the parent's. A flag set alone takes the parent's stroke and colour.
			if (!this.IsCellStrikethrough.HasValue)
			{
				this.IsCellStrikethrough = this.ParentStyle.IsTableCellStrikethrough;
				this.CellStrikethrough = this.ParentStyle.CellStrikethrough;
				this.CellStrikethroughColor = this.ParentStyle.CellStrikethroughColor;
			}
			else if (!this.CellStrikethrough.HasValue)
			{
				this.CellStrikethrough = this.ParentStyle.CellStrikethrough;
				this.CellStrikethroughColor = this.ParentStyle.CellStrikethroughColor;
			}
			#endregion Table cell style
			// Own value first; otherwise the parent's or the default style's, chosen by the
			// Inherit mode. The other Inheritable settings below follow the same three-way rule.
			if (!BackColor.Value.HasValue)
			{
				if (BackColor.Inherit == Inherit.Parent)
					BackColor.Value = this.ParentStyle.BackColor;
				else
					BackColor.Value = DefaultStyle.BackColor;
			}

			// Justification and alignments have no Inherit mode and always come from the parent
			// when unset.
			if (!this.JustifyAlignment.HasValue)
				this.JustifyAlignment = this.ParentStyle.JustifyAlignment;

			this.HorizontalAlignment = this.HorizontalAlignment ?? this.ParentStyle.HorizontalAlignment;
			this.VerticalAlignment = this.VerticalAlignment ?? this.ParentStyle.VerticalAlignment;

			#region Margins

			// Example: with MarginLeft unset and Inherit.Default, the result is
			// DefaultStyle.MarginLeft even if the parent's margin is 10; with Inherit.Parent it is
			// the parent's 10.
			if (MarginLeft.Value.IsNull())
			{
				if (MarginLeft.Inherit == Inherit.Parent)
					MarginLeft.Value = this.ParentStyle.MarginLeft;
				else
					MarginLeft.Value = DefaultStyle.MarginLeft;
			}

			if (MarginTop.Value.IsNull())
			{
				if (MarginTop.Inherit == Inherit.Parent)
					MarginTop.Value = this.ParentStyle.MarginTop;
				else
					MarginTop.Value = DefaultStyle.MarginTop;
			}

			if (MarginRight.Value.IsNull())
			{
				if (MarginRight.Inherit == Inherit.Parent)
					MarginRight.Value = this.ParentStyle.MarginRight;
				else
					MarginRight.Value = DefaultStyle.MarginRight;
			}

			if (MarginBottom.Value.IsNull())
			{
				if (MarginBottom.Inherit == Inherit.Parent)
					MarginBottom.Value = this.ParentStyle.MarginBottom;
				else
					MarginBottom.Value = DefaultStyle.MarginBottom;
			}
			#endregion

			#region Borders

			// Borders resolve one part at a time through FillBorderSideEmptyProperties, instead of
			// taking the whole side from one source.
			BorderLeft.Value = FillBorderSideEmptyProperties(BorderLeft, BorderSideType.Left);
			BorderTop.Value = FillBorderSideEmptyProperties(BorderTop, BorderSideType.Top);
			BorderRight.Value = FillBorderSideEmptyProperties(BorderRight, BorderSideType.Right);
			BorderBottom.Value = FillBorderSideEmptyProperties(BorderBottom, BorderSideType.Bottom);

			#region Padding

			if (PaddingLeft.Value.IsNull())
			{
				if (PaddingLeft.Inherit == Inherit.Parent)
					PaddingLeft.Value = this.ParentStyle.PaddingLeft;
				else
					PaddingLeft.Value = DefaultStyle.PaddingLeft;
			}

			if (PaddingTop.Value.IsNull())
			{
				if (PaddingTop.Inherit == Inherit.Parent)
					PaddingTop.Value = this.ParentStyle.PaddingTop;
				else
					PaddingTop.Value = DefaultStyle.PaddingTop;
			}

			if (PaddingRight.Value.IsNull())
			{
				if (PaddingRight.Inherit == Inherit.Parent)
					PaddingRight.Value = this.ParentStyle.PaddingRight;
				else
					PaddingRight.Value = DefaultStyle.PaddingRight;
			}

			if (PaddingBottom.Value.IsNull())
			{
				if (PaddingBottom.Inherit == Inherit.Parent)
					PaddingBottom.Value = this.ParentStyle.PaddingBottom;
				else
					PaddingBottom.Value = DefaultStyle.PaddingBottom;
			}

			#endregion

			#endregion

			#region Shape

			// Shape settings come only from the parent style; there is no default-style path.
			if (this.LineWidth.IsNull())
			{
				this.LineWidth = this.ParentStyle.LineWidth;
			}

			if (this.LineLength.IsNull())
			{
				this.LineLength = this.ParentStyle.LineLength;
			}

			if (this.LineStroke == default(Stroke))
			{
				this.LineStroke = this.ParentStyle.LineStroke;
			}

			if (this.LineColor == Color.None)
			{
				this.LineColor = this.ParentStyle.LineColor;
			}

			if (TableCellMinHeight.IsNull())
			{
				this.TableCellMinHeight = this.ParentStyle.TableCellMinHeight;
			}

			#endregion Shape
			#region Paragraph

			// NaN means unset, so the parent's spacing is used.
			if (float.IsNaN(this.LineSpacing))
			{
				this.LineSpacing = this.ParentStyle.LineSpacing;
			}

			if (float.IsNaN(this.FirstLineIndent))
			{
				this.FirstLineIndent = this.ParentStyle.FirstLineIndent;
			}

			if (!this.TextDirection.HasValue)
			{
				this.TextDirection = this.ParentStyle.TextDirection;
			}

			if (!this.ParagraphTextOverflowAction.HasValue)
				this.ParagraphTextOverflowAction = this.ParentStyle.ParagraphTextOverflowAction;

			if (!this.KeepWithNext.Value.HasValue)
			{
				if (this.KeepWithNext.Inherit == Inherit.Parent)
					this.KeepWithNext.Value = this.ParentStyle.KeepWithNext;
				else
					this.KeepWithNext.Value = DefaultStyle.KeepWithNext;
			}

			if (!this.PageBreak.Value.HasValue)
			{
				if (this.PageBreak.Inherit == Inherit.Parent)
					this.PageBreak.Value = this.ParentStyle.PageBreak;
				else
					this.PageBreak.Value = DefaultStyle.PageBreak;
			}

			#endregion Paragraph

			#region List
			// List settings use the three-way rule. Their modes start in Inherit.Parent, so by
			// default they follow the parent.
			if (!ListType.Value.HasValue)
			{
				if (this.ListType.Inherit == Inherit.Parent)
					this.ListType.Value = this.ParentStyle.ListType;
				else
					this.ListType.Value = DefaultStyle.ListType;
			}
			if (!this.ListBullet.Value.HasValue)
			{
				if (this.ListBullet.Inherit == Inherit.Parent)
					this.ListBullet.Value = this.ParentStyle.ListBullet;
				else
					this.ListBullet.Value = DefaultStyle.ListBullet;
			}
			if (!this.ListNumeration.Value.HasValue)
			{
				if (this.ListNumeration.Inherit == Inherit.Parent)
					this.ListNumeration.Value = this.ParentStyle.ListNumeration;
				else
					this.ListNumeration.Value = DefaultStyle.ListNumeration;
			}
			if (!this.ListLevelLeftIndent.Value.HasValue)
			{
				if (this.ListLevelLeftIndent.Inherit == Inherit.Parent)
					this.ListLevelLeftIndent.Value = this.ParentStyle.ListLevelLeftIndent;
				else
					this.ListLevelLeftIndent.Value = DefaultStyle.ListLevelLeftIndent;
			}
			if (!this.ListHierarchicNumeration.Value.HasValue)
			{
				if (this.ListHierarchicNumeration.Inherit == Inherit.Parent)
					this.ListHierarchicNumeration.Value = this.ParentStyle.ListHierarchicNumeration;
				else
					this.ListHierarchicNumeration.Value = DefaultStyle.ListHierarchicNumeration;
			}
			#endregion List

			#region Stack flow
			//If width is null it stays null, it is normal
			if (this.StackFlowWidth.IsNull())
			{
				this.StackFlowWidth = this.ParentStyle.StackFlowWidth;
			}

			if (this.StackFlowHeight.IsNull())
			{
				this.StackFlowHeight = this.ParentStyle.StackFlowHeight;
			}

			// Orientation is copied as is from the parent and may remain null.
			if (!this.StackFlowOrientation.HasValue)
			{
				this.StackFlowOrientation = this.ParentStyle.StackFlowOrientation;
			}

			if (this.StackFlowSpacingLeft.IsNull())
			{
				this.StackFlowSpacingLeft = this.ParentStyle.StackFlowSpacingLeft;
			}

			if (this.StackFlowSpacingTop.IsNull())
			{
				this.StackFlowSpacingTop = this.ParentStyle.StackFlowSpacingTop;
			}

			if (this.StackFlowSpacingRight.IsNull())
			{
				this.StackFlowSpacingRight = this.ParentStyle.StackFlowSpacingRight;
			}

			if (this.StackFlowSpacingBottom.IsNull())
			{
				this.StackFlowSpacingBottom = this.ParentStyle.StackFlowSpacingBottom;
			}
			#endregion Stack flow

			// NewStyle receives every resolved field. ListEnabled and ListHierarchicNumeration
			// fall back to false through GetValueOrDefault; stack flow width, height and
			// orientation may be null.
			return new NewStyle(
				FontName,
				FontPath,
				FontEncodingName,
				FontSize,
				FontItalic.Value,
				FontOblique.Value,
				FontBold.Value,
				FontColor,
				FontUnderline.Value,
				FontUnderlineColor.Value,
				FontStrikethrough.Value,
				FontStrikethroughColor.Value,
				BackColor.Value.Value,
				JustifyAlignment.Value,
				HorizontalAlignment.Value,
				VerticalAlignment.Value,
				MarginLeft.Value,
				MarginTop.Value,
				MarginRight.Value,
				MarginBottom.Value,
				BorderLeft.Value,
				BorderTop.Value,
				BorderRight.Value,
				BorderBottom.Value,
				PaddingLeft.Value,
				PaddingTop.Value,
				PaddingRight.Value,
				PaddingBottom.Value,
				LineWidth,
				LineStroke,
				LineColor,
				LineLength,
				TableCellMinHeight,
				LineSpacing,
				FirstLineIndent,
				TextDirection.Value,
				ParagraphTextOverflowAction.Value,
				KeepWithNext.Value.Value,
				PageBreak.Value.Value,
				ListType?.Value,
				ListBullet.Value.Value,
				ListNumeration.Value.Value,
				ListEnabled.GetValueOrDefault(),
				ListLevelLeftIndent.Value.Value,
				ListHierarchicNumeration.Value.GetValueOrDefault(),
				IsCellStrikethrough.Value,
				CellStrikethrough.Value,
				CellStrikethroughColor,
				StackFlowWidth,
				StackFlowHeight,
				StackFlowOrientation,
				StackFlowSpacingLeft,
				StackFlowSpacingTop,
				StackFlowSpacingRight,
				StackFlowSpacingBottom);
		}

		/// <summary>
		/// By default, cuts margins and borders off from the parent so they come from the document
		/// default, always does the same for paddings, and forces every list setting to inherit
		/// from the parent. The parent chain is then built with plain Build, so only this builder's
		/// modes change. The modes stay written into the builder after this call.
		/// </summary>
		internal NewStyle BuildForParagraph(bool isBreakInheritForBorders = true, bool isBreakInheritForMargins = true)
		{
			if (isBreakInheritForMargins)
			{
				this.MarginLeft.Inherit = Inherit.Default;
				this.MarginTop.Inherit = Inherit.Default;
				this.MarginRight.Inherit = Inherit.Default;
				this.MarginBottom.Inherit = Inherit.Default;
			}

			if (isBreakInheritForBorders)
			{
				this.BorderLeft.Inherit = Inherit.Default;
				this.BorderTop.Inherit = Inherit.Default;
				this.BorderRight.Inherit = Inherit.Default;
				this.BorderBottom.Inherit = Inherit.Default;
			}

			this.PaddingLeft.Inherit = Inherit.Default;
			this.PaddingTop.Inherit = Inherit.Default;
			this.PaddingRight.Inherit = Inherit.Default;
			this.PaddingBottom.Inherit = Inherit.Default;

			this.ListType.Inherit = Inherit.Parent;
			this.ListLevelLeftIndent.Inherit = Inherit.Parent;
			this.ListHierarchicNumeration.Inherit = Inherit.Parent;
			this.ListBullet.Inherit = Inherit.Parent;
			this.ListNumeration.Inherit = Inherit.Parent;
			this.ListLevel.Inherit = Inherit.Parent;

			PrepareParent();
			if (ParentBuilder != null)
				this.ParentStyle = ParentBuilder.Build();

			return this.BuildStyle();
		}

		/// <summary>
		/// Used for paragraph elements. With fetchDefaults the margins and borders come from the
		/// document defaults, as in the paragraph build; without it they inherit from the parent.
		/// </summary>
		internal NewStyle BuildForParagraph(bool fetchDefaults) => BuildForParagraph(fetchDefaults, fetchDefaults);

		/// <summary>
		/// Margins come from the default style and borders from the parent. Unlike the paragraph
		/// build, the parent chain is also built with BuildForTable, so every ancestor gets the
		/// same modes, and a builder with no parent gets the table default builder.
		/// </summary>
		internal NewStyle BuildForTable()
		{
			this.MarginLeft.Inherit = Inherit.Default;
			this.MarginTop.Inherit = Inherit.Default;
			this.MarginRight.Inherit = Inherit.Default;
			this.MarginBottom.Inherit = Inherit.Default;
			this.BorderLeft.Inherit = Inherit.Parent;
			this.BorderTop.Inherit = Inherit.Parent;
			this.BorderRight.Inherit = Inherit.Parent;
			this.BorderBottom.Inherit = Inherit.Parent;

			PrepareParent(true);
			if (ParentBuilder != null)
				this.ParentStyle = ParentBuilder.BuildForTable();

			return this.BuildStyle();
		}

		/// <summary>
		/// When unset here, margins, borders and paddings all come from the default style. Through
		/// the recursive BuildForStackFlow this holds for this builder and for each ancestor.
		/// </summary>
		internal NewStyle BuildForStackFlow()
		{
			MarginLeft.Inherit = Inherit.Default;
			MarginTop.Inherit = Inherit.Default;
			MarginRight.Inherit = Inherit.Default;
			MarginBottom.Inherit = Inherit.Default;
			BorderLeft.Inherit = Inherit.Default;
			BorderTop.Inherit = Inherit.Default;
			BorderRight.Inherit = Inherit.Default;
			BorderBottom.Inherit = Inherit.Default;
			PaddingLeft.Inherit = Inherit.Default;
			PaddingTop.Inherit = Inherit.Default;
			PaddingRight.Inherit = Inherit.Default;
			PaddingBottom.Inherit = Inherit.Default;

			PrepareParent();
			if (ParentBuilder != null)
				this.ParentStyle = ParentBuilder.BuildForStackFlow();

			return this.BuildStyle();
		}

		/// <summary>
		/// Any border side in Default mode with no width is given width zero before building, so it
		/// resolves to zero rather than to the default style's width. With
		/// isBreakInheritForBorders, every side is switched to Default first. The parent chain is
		/// built with plain Build.
		/// </summary>
		internal NewStyle BuildForImage(bool isBreakInheritForBorders = false)
		{
			if (isBreakInheritForBorders)
			{
				this.BorderLeft.Inherit = Inherit.Default;
				this.BorderTop.Inherit = Inherit.Default;
				this.BorderRight.Inherit = Inherit.Default;
				this.BorderBottom.Inherit = Inherit.Default;
			}

			// Default border width for image is zero
			if (BorderLeft.Value.Width == null && BorderLeft.Inherit == Inherit.Default)
				SetBorderLeftWidth(0f);
			if (BorderTop.Value.Width == null && BorderTop.Inherit == Inherit.Default)
				SetBorderTopWidth(0f);
			if (BorderRight.Value.Width == null && BorderRight.Inherit == Inherit.Default)
				SetBorderRightWidth(0f);
			if (BorderBottom.Value.Width == null && BorderBottom.Inherit == Inherit.Default)
				SetBorderBottomWidth(0f);

			PrepareParent();
			if (ParentBuilder != null)
				this.ParentStyle = ParentBuilder.Build();

			return this.BuildStyle();
		}
		#endregion StyleBuilder fill

		/// <summary>
		/// Replaces the direct parent without the loop checks that SetParentStyle makes.
		/// </summary>
		internal StyleBuilder SetBaseStyle(StyleBuilder expectedBaseStyle)
		{
			this.ParentBuilder = expectedBaseStyle;
			return this;
		}
	}
}
