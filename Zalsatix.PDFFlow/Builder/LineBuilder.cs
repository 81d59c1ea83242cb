using System;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Internal;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
	/// <summary>
	/// A builder class that is used to build a line of content.
	/// </summary>
	public sealed class LineBuilder 
	{
		internal StyleApplierType StyleApplierType => StyleApplierType.Default;
		private readonly LineFormatting _formattingObj = new LineFormatting();
		/// <summary>
		/// True only right after a section AddLine overload has set length, width, stroke or colour
		/// itself. It lets ApplyStyle run even though formatting is already set up, as long as
		/// nothing else has touched the builder since.
		/// </summary>
		internal bool isFormattingSpecifiedAtCreation { get; set; }
		private LineFormatting _formatting 
		{
			get
			{
				// Every read of this property resets isFormattingSpecifiedAtCreation to false. So
				// any setter call, including one made inside this class, ends the "set at
				// creation" state.
				isFormattingSpecifiedAtCreation = false;
				return _formattingObj;
			}
		}


		/// <summary>
		/// Specifies the style builder of the style to be applied to this line.
		/// </summary>
		public StyleBuilder Style { get; private set; }
		
		private StyleFactory _styleFactory;
		private readonly object _builderContainer;
		private readonly SectionBuilder _sectionBuilder;
		private readonly RepeatingAreaBuilder _areaBuilder;
		
		

		private XUnit Width => _formatting.Width;
		private Stroke? Stroke => _formatting.Stroke;
		private Color? Color => _formatting.Color;
		private XUnit Length => _formatting.Length;

		/// <summary>
		/// Apply the style.
		/// </summary>
		/// <param name="style">The style builder to be applied to the line.</param>
		/// <returns>The reference to the same builder.</returns>
		/// <exception cref="InvalidOperationException"></exception>
		public LineBuilder ApplyStyle(StyleBuilder style)
		{
			// The flag is read into a local first because reading ContentItemBuilder or
			// _formatting resets it to false; after the precondition call below it would always
			// read false.
			bool wasFormattingSpecifiedAtCreation = isFormattingSpecifiedAtCreation;
			
			// Content-item settings such as margins or alignment must also not be set before a
			// style is applied. This call also resets the creation flag through the
			// ContentItemBuilder getter.
			Precondition.BePropertiesNotSetup(ContentItemBuilder);
			// The style must come before any explicit formatting, so that formatting can override
			// it. The one exception is formatting passed to a section AddLine overload, which
			// isFormattingSpecifiedAtCreation marks.
			if (!wasFormattingSpecifiedAtCreation && _formatting.IsSetup())
			{
				throw new InvalidOperationException("Must apply the style first, apply formatting next.");
			}

			Style = style;
			return this;
		}

		private LineBuilder(StyleFactory factory, SectionBuilder sectionBuilder) : this(factory)
		{
			_builderContainer = sectionBuilder;
			// The section keeps this builder, and the value it returns is what BuildToSection
			// later hands back. Without it that call throws.
			_sectionBuilder = sectionBuilder.AddItemToSection(this);
		}

		private LineBuilder(StyleFactory factory, RepeatingAreaBuilder areaBuilder) : this(factory)
		{
			_builderContainer = areaBuilder;
			// Area lines leave _sectionBuilder null, so Build applies the style directly rather
			// than through a section style factory.
			_areaBuilder = areaBuilder.AddItemToRepeatingArea(this);
		}

		private LineBuilder(StyleFactory factory, Line line, RepeatingAreaBuilder areaBuilder) : this(factory, line)
		{
			_builderContainer = areaBuilder;
			_areaBuilder = areaBuilder.AddItemToRepeatingArea(this);
		}

		private LineBuilder(StyleFactory factory, Line line, SectionBuilder sectionBuilder) : this(factory, line)
		{
			_builderContainer = sectionBuilder;
			_sectionBuilder = sectionBuilder.AddItemToSection(this);
		}

		private LineBuilder(StyleFactory factory, Line line) : this(factory)
		{
			// These fields are copied as they stand, so values already present on the Line take
			// priority over the style later applied in Build.
			ContentItemBuilder.Margins = line.Margins;
			ContentItemBuilder.Alignment = line.HorizontalAlignment;
			ContentItemBuilder.PageBreak = line.PageBreak;
			ContentItemBuilder.KeepWithNext = line.KeepWithNext;
			ContentItemBuilder.Border = line.Border;
			ContentItemBuilder.BackgroundColor = line.BackgroundColor;
			// Writing through _formatting resets isFormattingSpecifiedAtCreation. A builder made
			// from a Line therefore cannot have ApplyStyle(StyleBuilder) called on it without
			// throwing.
			_formatting.Width = line.Width;
			_formatting.Length = line.Length;
			_formatting.Stroke = line.Stroke;
			_formatting.Color = line.Color;
		}
		internal readonly ContentItemBuilder _ContentItemBuilderObj = new ContentItemBuilder();
		private LineBuilder(StyleFactory factory)
		{
			_styleFactory = factory;
			// NaN margins mean "not set". ApplyStyle(NewStyle) fills each NaN side from the style,
			// and Build copies only sides that have a value.
			ContentItemBuilder.Margins = new Box((XUnit)float.NaN);
			// An all-None border of null width is the "nothing set" state. Build copies a side
			// only when HasValue reports one, so style borders are not overwritten by this
			// placeholder.
			var s = new BorderSide(XUnit.Null, Models.Enumerations.Stroke.None, Models.Shared.Color.None);
			ContentItemBuilder.Border = new Border(s, s, s, s, true);
			// Null here means "take it from the style". ApplyStyle(NewStyle) fills each of these
			// only while it is still null.
			ContentItemBuilder.Alignment = null;
			ContentItemBuilder.PageBreak = null;
			ContentItemBuilder.KeepWithNext = null;
			ContentItemBuilder.BackgroundColor = null;
		}
		
		
		/// <summary>
		/// Creates a new line builder
		/// </summary>
		/// <param name="sectionBuilder">A section builder to add the new builder to. The section builder can be null in case of detached section when LineBuilder does not provide any meaningful functionality.</param>
		/// <returns>A created line builder.</returns>
		public static LineBuilder New(SectionBuilder sectionBuilder = null)
		{
			return new LineBuilder(null, sectionBuilder);
		}

		internal static LineBuilder FromLine(Line line, SectionBuilder sectionBuilder = null)
		{
			return new LineBuilder(null, line, sectionBuilder);
		}
		
		internal static LineBuilder FromArea(RepeatingAreaBuilder builder)
		{
			return new LineBuilder(null, builder);
		}

		internal static LineBuilder FromArea(Line line, RepeatingAreaBuilder builder)
		{
			return new LineBuilder(null, line, builder);
		}
		
		internal ContentItemBuilder ContentItemBuilder 
		{ 
			get 
			{
				// Same reset as the _formatting getter. Touching margins, alignment, page break or
				// any other content setting also clears isFormattingSpecifiedAtCreation.
				isFormattingSpecifiedAtCreation = false;
				return _ContentItemBuilderObj;
			}
		}

		/// <summary>
		/// Moves back to the section this line builder is attached to.
		/// </summary>
		/// <returns>The section builder.</returns>
		/// <exception cref="UnableToChangeFluentContextException"></exception>
		public SectionBuilder ToSection()
		{
			// A line in a repeating area goes back to the section that owns that area.
			if (_builderContainer is SectionBuilder result)
				return result;
			if (!(_builderContainer is RepeatingAreaBuilder area))
				throw new UnableToChangeFluentContextException("area", "this line does not have a parent container yet");
			return area.SectionBuilder;
		}
		
		/// <summary>
		/// Moves to the repeating area
		/// </summary>
		/// <returns>The repeating area builder.</returns>
		/// <exception cref="UnableToChangeFluentContextException"></exception>
		public RepeatingAreaBuilder ToArea()
		{
			// A section line has no area to move to. This throws rather than returning null.
			if (_builderContainer is SectionBuilder)
				throw new UnableToChangeFluentContextException("area", "this line was added to section");
			if (!(_builderContainer is RepeatingAreaBuilder area))
				throw new UnableToChangeFluentContextException("area", "this line does not have a parent container yet");
			return area;
		}
		
		
		/// <summary>
		/// Moves back to document.
		/// </summary>
		/// <returns>The document builder.</returns>
		/// <exception cref="UnableToChangeFluentContextException"></exception>
		public DocumentBuilder ToDocument()
		{
			return ToSection().ToDocument();
		}


		/// <summary>
		/// Sets alignment of the line.
		/// </summary>
		/// <param name="alignment">A new alignment.</param>
		/// <returns>The same line builder.</returns>
		public LineBuilder SetAlignment(HorizontalAlignment alignment)
		{
			ContentItemBuilder.SetAlignment(alignment);
			return this;
		}

		/// <summary>
		/// Sets margins for all four sides of the line.
		/// </summary>
		/// <param name="margins">A new margin.</param>
		/// <returns>The same line builder</returns>
		public LineBuilder SetMargins(float margins)
		{
			// Only this overload and the single-side setters check for negative values. The
			// four-argument SetMargins passes its values straight through.
			Precondition.NotNegative(margins, $"{GetType().Name}.{nameof(SetMargins)}(margins)");
			ContentItemBuilder.SetMargins(margins);
			return this;
		}

		/// <summary>
		/// Sets the new left margin.
		/// </summary>
		/// <param name="value">A new left margin.</param>
		/// <returns>The same line builder</returns>
		public LineBuilder SetMarginLeft(float value)
		{
			Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginLeft)}(value)");
			ContentItemBuilder.SetMarginLeft(value);
			return this;
		}
 
		/// <summary>
		/// Sets the new top margin.
		/// </summary>
		/// <param name="value">A new top margin.
		/// </param>
		/// <returns>The same line builder</returns>
		public LineBuilder SetMarginTop(float value)
		{
			Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginTop)}(value)");
			ContentItemBuilder.SetMarginTop(value);
			return this;
		}

		/// <summary>
		/// Sets the new right margin.
		/// </summary>
		/// <param name="value">A new right margin.
		/// </param>
		/// <returns>The same line builder</returns>
		public LineBuilder SetMarginRight(float value)
		{
			Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginRight)}(value)");
			ContentItemBuilder.SetMarginRight(value);
			return this;
		}

		/// <summary>
		/// Sets the new bottom margin.
		/// </summary>
		/// <param name="value">A new bottom margin.
		/// </param>
		/// <returns>The same line builder</returns>
		public LineBuilder SetMarginBottom(float value)
		{
			Precondition.NotNegative(value, $"{GetType().Name}.{nameof(SetMarginBottom)}(value)");
			ContentItemBuilder.SetMarginBottom(value);
			return this;
		}
	
		/// <summary>
		/// Sets margins from LTRB.
		/// </summary>
		/// <param name="left">New left margin.</param>
		/// <param name="top">New top margin.</param>
		/// <param name="right">New right margin.</param>
		/// <param name="bottom">New bottom margin.</param>
		/// <returns>The reference to the same builder.</returns>
		public LineBuilder SetMargins(float left, float top, float right, float bottom)
		{
			ContentItemBuilder.SetMargins(left, top, right, bottom);
			return this;
		}   

		/// <summary>
		/// Adds a page break.
		/// </summary>
		/// <param name="pageBreak">Specifies where do we want to have the page break</param>
		public LineBuilder SetPageBreak(PageBreak pageBreak = Models.Enumerations.PageBreak.NextPage)
		{
			ContentItemBuilder.SetPageBreak(pageBreak);
			return this;
		}


		/// <summary>
		/// Prevents a page break after the line
		/// </summary>
		/// <param name="keepWithNext">If true the page break is not allowed after this item.</param>
		public LineBuilder SetKeepWithNext(bool keepWithNext = true)
		{
			ContentItemBuilder.SetKeepWithNext(keepWithNext);
			return this;
		}
		

		/// <summary>
		/// Sets the line width.
		/// </summary>
		/// <param name="width">The line width.</param>
		/// <returns>The same line builder.</returns>
		public LineBuilder SetWidth(XUnit width)
		{
			// Negative width is rejected here and checked again in Build after the style has been
			// merged.
			Precondition.NotNegative((float)width, $"Line.Width");
			_formatting.Width = width;
			return this;
		}

		/// <summary>
		/// Sets horizontal line length.
		/// </summary>
		/// <param name="length">The length of the horizontal line.</param>
		/// <returns>The same line builder.</returns>
		public LineBuilder SetLength(XUnit length)
		{
			Precondition.NotNegative((float)length, $"Line.Length");
			_formatting.Length = length;
			return this;
		}

		/// <summary>
		/// Sets the line color.
		/// </summary>
		/// <param name="color">The line color.</param>
		/// <returns>The same line builder.</returns>
		public LineBuilder SetColor(Color color)
		{
			_formatting.Color = color;
			return this;
		}

		/// <summary>
		/// Sets the line stroke.
		/// </summary>
		/// <param name="stroke">The line stroke</param>
		/// <returns>The same line builder.</returns>
		public LineBuilder SetStroke(Stroke stroke)
		{
			_formatting.Stroke = stroke;
			return this;
		}
		
		/// <summary>
		/// Explicit values win: a style fills only margins, alignment, page break, keep-with-next
		/// and background colour that are still unset. With no margins box at all, all four sides
		/// come from the style.
		/// </summary>
		internal void ApplyStyle(NewStyle style)
		{
			if (ContentItemBuilder.Margins != null)
			{
				// A side counts as unset while it is NaN, as the constructor leaves it. For
				// example, after SetMarginLeft(5) only top, right and bottom come from the style.
				if (ContentItemBuilder.Margins.Value.Left.IsNull())
					SetMarginLeft((float)style.MarginLeft);
				if (ContentItemBuilder.Margins.Value.Top.IsNull())
					SetMarginTop((float)style.MarginTop);
				if (ContentItemBuilder.Margins.Value.Right.IsNull())
					SetMarginRight((float)style.MarginRight);
				if (ContentItemBuilder.Margins.Value.Bottom.IsNull())
					SetMarginBottom((float)style.MarginBottom);
			}
			else
			{
				SetMarginLeft((float)style.MarginLeft);
				SetMarginTop((float)style.MarginTop);
				SetMarginRight((float)style.MarginRight);
				SetMarginBottom((float)style.MarginBottom);
			}

			if (ContentItemBuilder.Alignment == null)
				ContentItemBuilder.Alignment = style.HorizontalAlignment;
			
			if (ContentItemBuilder.PageBreak == null)
				ContentItemBuilder.PageBreak = style.PageBreak;
			
			if (ContentItemBuilder.KeepWithNext == null)
				ContentItemBuilder.KeepWithNext = style.KeepWithNext;
			
			if (ContentItemBuilder.BackgroundColor == null)
				ContentItemBuilder.BackgroundColor = style.BackColor;
		}

		
		internal IContentItem Build()
		{
			// Fallback order: the container's line style, then the container's own style, then the
			// default style sheet. With no container at all, the default is used.
			if (Style == null)
				Style = _builderContainer?.GetStyleSet()?.LineStyle ?? _builderContainer?.GetStyle() ??
				        StyleSheet.DefaultStyleBuilder();
			if (_sectionBuilder != null)
			{
				// Only section lines consult a section style factory. Without one, and for area
				// lines, the style is applied directly.
				_styleFactory = _sectionBuilder.GetStyleFactory();
				if (_styleFactory != null)
				{
					_styleFactory.ApplyStyle(Style, this);
				}
				else
				{
					ApplyStyle(Style.Build());
				}
			}
			else
			{
				ApplyStyle(Style.Build());
			}

			// A default factory is created here because GenerateFinalFormatting below needs one
			// even when the style was applied directly.
			if (_styleFactory == null)
				_styleFactory = StyleFactory.CreateDefaultStyleFactory();

			// Only values that were actually set are copied into the formatting, so the final
			// merge can fill the rest from the style.
			if (ContentItemBuilder.PageBreak != null)
				_formatting.PageBreak = ContentItemBuilder.PageBreak.Value;

			if (ContentItemBuilder.KeepWithNext != null)
				_formatting.KeepWithNext = ContentItemBuilder.KeepWithNext.Value;

			if (ContentItemBuilder.Alignment != null)
				_formatting.HorizontalAlignment = ContentItemBuilder.Alignment;
			
			if (ContentItemBuilder.BackgroundColor != null)
				_formatting.BackColor = ContentItemBuilder.BackgroundColor;
			
			if (ContentItemBuilder.Border != null)
			{
				if (ContentItemBuilder.Border.Value.Left.HasValue())
					_formatting.BorderLeft = ContentItemBuilder.Border.Value.Left;
				if (ContentItemBuilder.Border.Value.Top.HasValue())
					_formatting.BorderTop = ContentItemBuilder.Border.Value.Top;
				if (ContentItemBuilder.Border.Value.Right.HasValue())
					_formatting.BorderRight = ContentItemBuilder.Border.Value.Right;
				if (ContentItemBuilder.Border.Value.Bottom.HasValue())
					_formatting.BorderBottom = ContentItemBuilder.Border.Value.Bottom;
			}
			
			if (ContentItemBuilder.Margins != null)
			{
				if (ContentItemBuilder.Margins.Value.Left.HasValue())
					_formatting.MarginLeft = ContentItemBuilder.Margins.Value.Left;
				if (ContentItemBuilder.Margins.Value.Top.HasValue())
					_formatting.MarginTop = ContentItemBuilder.Margins.Value.Top;
				if (ContentItemBuilder.Margins.Value.Right.HasValue())
					_formatting.MarginRight = ContentItemBuilder.Margins.Value.Right;
				if (ContentItemBuilder.Margins.Value.Bottom.HasValue())
					_formatting.MarginBottom = ContentItemBuilder.Margins.Value.Bottom;
			}
			
			// Width and length are checked again after merging, because the style may provide
			// values that never went through SetWidth or SetLength.
			var result = _styleFactory.GenerateFinalFormatting<LineFormatting>(Style.Build(), _formatting);
			Precondition.NotNegative((float)result.Width, "Line.Width");
			Precondition.NotNegative((float)result.Length, "Line.Length");
			result.Border.Validate("Build");
			return new Line(result);
		}

		/// <summary>
		/// Builds the line and adds it to the section.
		/// </summary>
		/// <returns>The section builder.</returns>
		/// <exception cref="ArgumentException"></exception>
		public SectionBuilder BuildToSection()
		{
			if (_sectionBuilder == null)
				throw new ArgumentException("Section builder was not passed to the method. Check LineBuilder.New or LineBuilder.FromLine", nameof(_sectionBuilder));
			Build();
			return _sectionBuilder;
		}
	}
}
