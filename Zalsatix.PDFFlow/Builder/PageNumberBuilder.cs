/*
 * Builds a page-number field element from custom text and an optional offset, and produces a
 * PageNumber model in Build. Its style choice mirrors the page count builder: the paragraph's page
 * number style, or else the paragraph style with border and margin inherited. Any style set on the
 * element itself takes precedence, and Formatting is layered on top.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class PageNumberBuilder : FieldTextElementBuilder
	{
		/// <summary>
		/// Null when New is called without an offset; the value is passed to PageNumber unchanged.
		/// </summary>
		public uint? Offset
		{
			get;
		}

		public string CustomText
		{
			get;
		}

		private PageNumberBuilder(string customText, uint? offset)
		{
			CustomText = customText;
			Offset = offset;
		}

		public static FormattedTextElementBuilder New(string customText, uint? offset = null)
		{
			return new PageNumberBuilder(customText, offset);
		}

		internal ParagraphElement Build()
		{
			var pageNumberStyle = ParagraphBuilder?.GetStyleSet().PageNumberStyle
			                      ?? StyleBuilder.New(ParagraphBuilder?.GetStyle())
				                      .SetBorder(Inherit.Parent)
				                      .SetMargin(Inherit.Parent)
			                      ?? StyleSheet.DefaultStyleBuilder();

			return new PageNumber(
				StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues<FormattedTextElementFormatting>(StyleBuilder?.BuildForParagraph(false, false) ?? pageNumberStyle.BuildForParagraph(true, true), Formatting),
				CustomText,
				Offset);
		}

		internal static PageNumberBuilder FromPageNumber(PageNumber pageNumber)
		{
			// Copies text, offset and font from an existing PageNumber. SetFont returns the base
			// builder, hence the cast.
			return (PageNumberBuilder) new PageNumberBuilder(pageNumber.CustomText, pageNumber.Offset).SetFont(pageNumber.Font);
		}
	}
}
