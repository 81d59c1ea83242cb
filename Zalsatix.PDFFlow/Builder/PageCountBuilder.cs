/*
 * Builds a page-count field element from custom text and a number length, and produces a PageCount
 * model in Build. Build chooses a style and then applies this element's Formatting on top of it.
 * FromPageCount rebuilds a builder from an existing PageCount, copying its text, length and font.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class PageCountBuilder : FieldTextElementBuilder
	{
		public string CustomText
		{
			get;
		}
		public int LengthOfNumber
		{
			get;
		}

		private PageCountBuilder(string customText, int lengthOfNumber)
		{
			CustomText = customText;
			LengthOfNumber = lengthOfNumber;
		}

		public static FormattedTextElementBuilder New(string customText, int lengthOfNumber)
		{
			return new PageCountBuilder(customText, lengthOfNumber);
		}
		
		internal ParagraphElement Build()
		{
			// A page count reuses the paragraph style set's page number style. Without one, the
			// paragraph's style is used with border and margin set to inherit from the parent.
			var pageNumberStyle = ParagraphBuilder?.GetStyleSet().PageNumberStyle
			                      ?? StyleBuilder.New(ParagraphBuilder?.GetStyle())
				                      .SetBorder(Models.Enumerations.Inherit.Parent)
				                      .SetMargin(Models.Enumerations.Inherit.Parent)
			                      ?? StyleSheet.DefaultStyleBuilder();

			return new PageCount(
				StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues(StyleBuilder?.BuildForParagraph(false, false) ?? pageNumberStyle.BuildForParagraph(true, true), Formatting),
				CustomText,
				LengthOfNumber);
		}

		internal static PageCountBuilder FromPageCount(PageCount pageCount)
		{
			// Only the font is carried over as formatting. SetFont returns the base builder, hence
			// the cast.
			return (PageCountBuilder) new PageCountBuilder(pageCount.CustomText, pageCount.LengthOfNumber).SetFont(pageCount.Font);
		}
	}
}
