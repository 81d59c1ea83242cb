/*
 * Collects text strings into a formatted text element and builds it with a resolved style. Static
 * factories create instances, and those given a paragraph register themselves with it during
 * construction. FromElement copies content, font and back color from an existing element. Build
 * picks the style from the element's own style, then the paragraph's text-element style, then the
 * paragraph style, and combines that style with the formatting values set on this builder.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class TextElementBuilder : FormattedTextElementBuilder
	{
		public IReadOnlyList<string> Content => ContentInternal.AsReadOnly();

		private List<string> ContentInternal { get; } = new List<string>();


		/// <summary>
		/// A null paragraph is allowed, because the null-conditional call then skips registration;
		/// the WithContent and FromElement factories rely on this.
		/// </summary>
		private TextElementBuilder(ParagraphBuilder paragraphBuilder) => paragraphBuilder?.AddContent(this);

		internal static FormattedTextElementBuilder WithContent(IEnumerable<string> content) => new TextElementBuilder(null).AddContent(content);

		internal static FormattedTextElementBuilder WithContent(string content) => new TextElementBuilder(null).AddContent(content);

		internal static TextElementBuilder WithParagraph(ParagraphBuilder paragraphBuilder, IEnumerable<string> content) => new TextElementBuilder(paragraphBuilder).AddContent(content);

		internal static TextElementBuilder WithParagraph(ParagraphBuilder paragraphBuilder, string content) => new TextElementBuilder(paragraphBuilder).AddContent(content);

		internal static TextElementBuilder FromElement(TextElement element)
		{
			TextElementBuilder builder = new TextElementBuilder(null).AddContent(element.Content);
			builder.SetFont(element.Font);
			builder.SetBackColor(element.BackgroundColor);
			return builder;
		}

		// Setting the content
		private TextElementBuilder AddContent(string content)
		{
			ContentInternal.Add(content);
			return this;
		}

		private TextElementBuilder AddContent(IEnumerable<string> content)
		{
			ContentInternal.AddRange(content);
			return this;
		}

		// Building the element
		internal ParagraphElement Build()
		{
			// Setting the formatting and the style
			StyleBuilder styleForText = ParagraphBuilder?.GetStyleSet().TextElementStyle;
			// Without a paragraph text-element style, a style is derived from the paragraph style
			// with border and margin inherited from the parent. The default style sheet builder is
			// used only if that chain yields null.
			if (styleForText == null)
				styleForText = StyleBuilder.New(ParagraphBuilder?.GetStyle())
					.SetBorder( Inherit.Parent)
					.SetMargin(Inherit.Parent)
					?? StyleSheet.DefaultStyleBuilder();

			// The element's own style takes priority over the style resolved above. The two paths
			// pass different flag values to BuildForParagraph.
			NewStyle style = this.StyleBuilder?.BuildForParagraph(false, false)
				?? styleForText.BuildForParagraph(true, true);

			// Values set on Formatting are combined with the resolved style to produce the
			// formatting that the element receives.
			FormattedTextElementFormatting formatting = StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues
				(style, Formatting);


			// Building the text element
			return new TextElement(formatting, Content);
		}
	}
}
