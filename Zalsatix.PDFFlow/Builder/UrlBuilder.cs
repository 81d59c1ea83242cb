/*
 * Builds a hyperlink paragraph element that holds a target value and display text. Build resolves
 * a style the way plain text elements do, but uses the paragraph's URL style first. It then
 * applies link defaults, combines the user formatting with the style, and fills any font
 * properties still unset from that style. FromUrl rebuilds a builder from an existing link,
 * copying its value, display text and font.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class UrlBuilder : FieldTextElementBuilder
	{
		public string Value { get; }
		public string DisplayText { get; }
		private ParagraphBuilder _paragraphBuilder;


		private UrlBuilder(string value, string displayText) 
		{ 
			Value = value;
			DisplayText = displayText;
		}

		public static FormattedTextElementBuilder New(string value, string displayText) => new UrlBuilder(value, displayText);
		
		/// <summary>
		/// Fills only font properties that are still empty or null, or, for the size, NaN, and
		/// keeps every value already present. For example, a formatting with FontSize NaN and
		/// FontBold true takes the style's size but keeps bold.
		/// </summary>
		private void ApplyFontFromStyleToFormatting(NewStyle style, FormattedTextElementFormatting formatting)
		{
			if (string.IsNullOrEmpty(formatting.FontName))
				formatting.FontName = style.FontName;

			if (string.IsNullOrEmpty(formatting.FontPath))
				formatting.FontPath = style.FontPath;

			if (!formatting.FontBold.HasValue)
				formatting.FontBold = style.FontBold;

			if (!formatting.FontColor.HasValue)
				formatting.FontColor = style.FontColor;

			if (string.IsNullOrEmpty(formatting.FontEncodingName))
				formatting.FontEncodingName = style.FontEncodingName;

			if (!formatting.FontItalic.HasValue)
				formatting.FontItalic = style.FontItalic;

			if (!formatting.FontOblique.HasValue)
				formatting.FontOblique = style.FontOblique;

			if (!formatting.FontSize.HasValue || float.IsNaN(formatting.FontSize.Value))
				formatting.FontSize = style.FontSize;

			if (!formatting.FontStrikethrough.HasValue)
				formatting.FontStrikethrough = style.FontStrikethrough;

			if (!formatting.FontStrikethroughColor.HasValue)
				formatting.FontStrikethroughColor = style.FontStrikethroughColor;

			if (!formatting.FontUnderline.HasValue)
				formatting.FontUnderline = style.FontUnderline;

			if (!formatting.FontUnderlineColor.HasValue)
				formatting.FontUnderlineColor = style.FontUnderlineColor;

		}

		internal ParagraphElement Build() 
		{
			// Setting the formatting and the style
			StyleBuilder styleForText = ParagraphBuilder?.GetStyleSet().UrlStyle;
			if (styleForText == null)
				styleForText = StyleBuilder.New(ParagraphBuilder?.GetStyle())
					.SetBorder(Inherit.Parent)
					.SetMargin(Inherit.Parent)
					?? StyleSheet.DefaultStyleBuilder();

			NewStyle style = this.StyleBuilder?.BuildForParagraph(false, false)
				?? styleForText.BuildForParagraph(true, true);

			// Set the default style, unless the link has a style of its own or the paragraph's URL
			// style, whose look then wins.
			bool hasUrlStyle = this.StyleBuilder != null || ParagraphBuilder?.GetStyleSet().UrlStyle != null;
			// The default link color and solid underline apply only when the user set no value and
			// neither the link nor the paragraph supplies a URL style.
			if(!Formatting.FontColor.HasValue && !hasUrlStyle)
				Formatting.FontColor = StyleSheet.DefaultUrlColor;
			
			if(!Formatting.FontUnderline.HasValue && !hasUrlStyle)
				Formatting.FontUnderline = Stroke.Solid;

			// Must come after the color default above: the underline color copies the font color,
			// which may be the default link color or may remain null.
			if (!Formatting.FontUnderlineColor.HasValue)
				Formatting.FontUnderlineColor = Formatting.FontColor;

			FormattedTextElementFormatting formatting = StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues
				(style, Formatting);

			// Runs after the combining step, so font properties still unset fall back to the
			// resolved style.
			ApplyFontFromStyleToFormatting(style, formatting);


			// Building the element
			return new Url(formatting, Value, DisplayText);
		}

		internal static UrlBuilder FromUrl(Url url)
		{
			// SetFont returns the base builder type, so the result is cast back; the as cast
			// yields null if the type differs.
			return new UrlBuilder(url.Value, url.DisplayText).SetFont(url.Font) as UrlBuilder;
		}
	}
}
