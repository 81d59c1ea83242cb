using System;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Builder
{
	/// <summary>
	///	The extension class that provides additional methods to manipulate lines.
	/// </summary>
	public static class LineExtensions
	{
		/// <summary>
		/// A method that builds a line that is added to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="configure">If not null, the method is invoked to configure the line builder.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this RepeatingAreaBuilder areaBuilder, Action<LineBuilder> configure = null)
		{
			// The builder is added to the area on creation, before configure runs. An exception
			// thrown inside configure therefore leaves it attached.
			LineBuilder result = LineBuilder.FromArea(areaBuilder);
			configure?.Invoke(result);
			return result;
		}
		
		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <param name="color">The line color.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit width, Stroke stroke, Color color) =>
			AddLineInternal(areaBuilder, length, width, stroke, color);

		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit width, Stroke stroke) =>
			AddLineInternal(areaBuilder, length, width, stroke);

		
		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit width) =>
			AddLineInternal(areaBuilder, length, width);

		
		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this RepeatingAreaBuilder areaBuilder,
			XUnit length) =>
			AddLineInternal(areaBuilder, length);


		/// <summary>
		/// Only the arguments that were given are set, so missing width, stroke or colour are later
		/// taken from the style. The caller still has to call Build, and the line is already added
		/// to the area.
		/// </summary>
		private static LineBuilder AddLineInternal(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit? width = null, Stroke? stroke = null, Color? color = null)
		{
			// Length is set by its setter, so a negative length throws at once.
			LineBuilder result = LineBuilder.FromArea(areaBuilder)
				.SetLength(length);
			if (width.HasValue) 
				result.SetWidth(width.Value);
			if (stroke.HasValue)
				result.SetStroke(stroke.Value);
			if (color.HasValue)
				result.SetColor(color.Value);
			
			return result;
		}

		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="configure">If not null, the method is invoked to configure the line builder.</param>
		/// <returns>The same repeating area</returns>
		public static RepeatingAreaBuilder AddLineToRepeatingArea(this RepeatingAreaBuilder areaBuilder, Action<LineBuilder> configure = null)
		{
			// The returned builder is discarded. The line stays registered with the area and only
			// becomes content when it is built.
			areaBuilder.AddLine(configure);
			return areaBuilder;
		}
		
		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <param name="color">The line color.</param>
		/// <returns>The same repeating area</returns>
		public static RepeatingAreaBuilder AddLineToRepeatingArea(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit width, Stroke stroke, Color color)
		{
			areaBuilder.AddLine(length, width, stroke, color);
			return areaBuilder;
		}

		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <returns>The same repeating area</returns>
		public static RepeatingAreaBuilder AddLineToRepeatingArea(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit width, Stroke stroke)
		{
			areaBuilder.AddLine(length, width, stroke);
			return areaBuilder;
		}
		
		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <returns>The same repeating area</returns>
		public static RepeatingAreaBuilder AddLineToRepeatingArea(this RepeatingAreaBuilder areaBuilder,
			XUnit length, XUnit width)
		{
			areaBuilder.AddLine(length, width);
			return areaBuilder;
		}

		
		/// <summary>
		/// A method that builds a line and adds it to a repeating area.
		/// </summary>
		/// <param name="areaBuilder">A repeating area the line to be added.</param>
		/// <param name="length">Length of the line.</param>
		/// <returns>The same repeating area</returns>
		public static RepeatingAreaBuilder AddLineToRepeatingArea(this RepeatingAreaBuilder areaBuilder,
			XUnit length)
		{
			areaBuilder.AddLine(length);
			return areaBuilder;
		}
		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="configure">If not null, the method is invoked to configure the line builder.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this SectionBuilder sectionBuilder, Action<LineBuilder> configure = null)
		{
			// The builder is added to the section on creation, before configure runs. An exception
			// thrown inside configure therefore leaves it attached.
			LineBuilder result = LineBuilder.New(sectionBuilder);
			configure?.Invoke(result);
			return result;
		}
		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <param name="color">The line color.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this SectionBuilder sectionBuilder,
			XUnit length, XUnit width, Stroke stroke, Color color) =>
			AddLineInternal(sectionBuilder, length, width, stroke, color);

		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this SectionBuilder sectionBuilder,
			XUnit length, XUnit width, Stroke stroke) =>
			AddLineInternal(sectionBuilder, length, width, stroke);

		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this SectionBuilder sectionBuilder,
			XUnit length, XUnit width) =>
			AddLineInternal(sectionBuilder, length, width);

		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <returns>The created and configured line builder. You must call <see cref="LineBuilder.Build"/> to create the line!</returns>
		public static LineBuilder AddLine(this SectionBuilder sectionBuilder,
			XUnit length) =>
			AddLineInternal(sectionBuilder, length);


		/// <summary>
		/// Same as the area version, except that the creation flag is set at the end.
		/// </summary>
		private static LineBuilder AddLineInternal(this SectionBuilder sectionBuilder,
			XUnit length, XUnit? width = null, Stroke? stroke = null, Color? color = null)
		{
			LineBuilder result = LineBuilder.New(sectionBuilder)
				.SetLength(length);
			if (width.HasValue) 
				result.SetWidth(width.Value);
			if (stroke.HasValue)
				result.SetStroke(stroke.Value);
			if (color.HasValue)
				result.SetColor(color.Value);
			// This must be the last step: each setter above reads _formatting, which clears the
			// flag. Setting it here lets a later ApplyStyle accept the formatting these arguments
			// supplied.
			result.isFormattingSpecifiedAtCreation = true;
			return result;
		}

		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="configure">If not null, the method is invoked to configure the line builder.</param>
		/// <returns>The same section</returns>
		public static SectionBuilder AddLineToSection(this SectionBuilder sectionBuilder, Action<LineBuilder> configure = null)
		{
			// The returned builder is discarded. The line stays registered with the section and
			// only becomes content when it is built.
			sectionBuilder.AddLine(configure);
			return sectionBuilder;
		}
		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <param name="color">The line color.</param>
		/// <returns>The same section</returns>
		public static SectionBuilder AddLineToSection(this SectionBuilder sectionBuilder,
			XUnit length, XUnit width, Stroke stroke, Color color)
		{
			sectionBuilder.AddLine(length, width, stroke, color);
			return sectionBuilder;
		}

		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <param name="stroke">The stroke pattern.</param>
		/// <returns>The same section</returns>
		public static SectionBuilder AddLineToSection(this SectionBuilder sectionBuilder,
			XUnit length, XUnit width, Stroke stroke) 
		{
			sectionBuilder.AddLine(length, width, stroke);
			return sectionBuilder;
		}

		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <param name="width">The line width.</param>
		/// <returns>The same section</returns>
		public static SectionBuilder AddLineToSection(this SectionBuilder sectionBuilder,
			XUnit length, XUnit width)
		{
			sectionBuilder.AddLine(length, width);
			return sectionBuilder;
		}

		
		/// <summary>
		/// A method that builds a line and adds it to a section.
		/// </summary>
		/// <param name="sectionBuilder">A section the line is added to.</param>
		/// <param name="length">Length of the line.</param>
		/// <returns>The same section</returns>
		public static SectionBuilder AddLineToSection(this SectionBuilder sectionBuilder,
			XUnit length)
		{
			sectionBuilder.AddLine(length);
			return sectionBuilder;
		}
		
	}
}
