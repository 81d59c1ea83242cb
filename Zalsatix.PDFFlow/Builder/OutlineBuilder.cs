/*
 * Collects the settings of a table-of-contents style outline through chained setters and turns
 * them into an Outline paragraph element in Build. FromOutline runs the reverse path: it copies an
 * existing Outline's caption, indent, spacing underline and formatting, and wraps each of its
 * entries in an OutlineElementBuilder. Entries sit in Elements in the order they were added, and
 * Build turns each one into an OutlineElement. The spacing underline stroke and color fill in each
 * other's defaults when only one of them is set. The caption font and back color setters work on
 * an existing caption, so SetCaption must run before them.
 */
using System.Collections.Generic;
using System.Linq;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
using Zalsatix.PDFFlow.Utils;
using Color = Zalsatix.PDFFlow.Models.Shared.Color;
namespace Zalsatix.PDFFlow.Builder
{
	public sealed class OutlineBuilder : FormattedTextElementBuilder
	{
		internal float LevelLeftIndent { get; private set; }
		internal Stroke SpacingUnderlineStroke { get; private set; }
		/// <summary>
		/// Color.None means no spacing underline color has been chosen yet, and
		/// SetSpacingUnderlineStroke checks for it before deriving a color.
		/// </summary>
		internal Color SpacingUnderlineColor { get; private set; } = Color.None;
		internal TextElementBuilder Caption { get; private set; }

		/// <summary>
		/// Entries keep their insertion order, and Build emits them in that same order.
		/// </summary>
		internal ICollection<OutlineElementBuilder> Elements { get; } = new List<OutlineElementBuilder>();

		private OutlineBuilder() { }

		public static OutlineBuilder New()
		{
			return new OutlineBuilder();
		}
		
		internal static OutlineBuilder FromOutline(Outline outline)
		{
			return new OutlineBuilder(outline);
		}
		
		private OutlineBuilder(Outline outline)
		{
			// A source outline without a caption leaves Caption null, as on a builder from New.
			Caption = outline.Caption == null ? null : TextElementBuilder.FromElement(outline.Caption);
			LevelLeftIndent = outline.LevelLeftIndent;
			SpacingUnderlineColor = outline.SpacingUnderlineColor;
			SpacingUnderlineStroke = outline.SpacingUnderlineStroke;
            Formatting = StyleUtils.Clone(outline.Formatting);
            // Each source entry is converted and appended through AddContent, so the rebuilt
            // outline keeps the source order.
            outline.Elements.Select(OutlineElementBuilder.FromElement).ToList().ForEach(it => AddContent(it));
		}

		public OutlineBuilder SetCaption (string outlineCaption)
		{
			// Replaces any earlier caption, and the new one carries only the stylesheet default
			// font.
			Caption = TextElementBuilder.WithContent(outlineCaption).SetFont(StyleSheet.DefaultFont()) as TextElementBuilder;
			return this;
		}

		public OutlineBuilder SetCaption(string outlineCaption, Color fontColor, float fontSize = 11, string fontName = FontNames.Helvetica, bool isBold = false, bool isItalic = false, Stroke underlineStroke = Stroke.None, Color? underlineColor = null)
		{
            // The underline color falls back to fontColor, so a caption with an underline stroke
            // and no underlineColor gets an underline in the same color as its text.
            Caption = TextElementBuilder.WithContent(outlineCaption).SetFont(StyleSheet.DefaultFont()).SetFontColor(fontColor).SetFontSize(fontSize).SetFontName(fontName).SetBold(isBold).SetItalic(isItalic).SetUnderline(underlineStroke, underlineColor ?? fontColor) as TextElementBuilder;
            return this;
        }

		public OutlineBuilder SetLevelLeftIndent(float indentWidth)
		{
			LevelLeftIndent = indentWidth;
			return this;
		}

		internal OutlineBuilder AddContent(OutlineElementBuilder elementBuilder)
		{
			Elements.Add(elementBuilder);
			return this;
		}

		public OutlineBuilder SetSpacingUnderline (Stroke stroke, Color color)
		{
			SpacingUnderlineStroke = stroke;
			SpacingUnderlineColor = color;
			return this;
		}

		/// <summary>
		/// Caption is null until SetCaption runs, so callers set the caption first.
		/// </summary>
		public OutlineBuilder SetCaptionFont (FontBuilder font)
		{
			Caption.SetFont(font);
			return this;
		}

		public OutlineBuilder SetCaptionBackColor(Color color)
		{
			Caption.SetBackColor(color);
			return this;
		}

		/// <summary>
		/// Sets the font on the outline's own formatting, not on the caption.
		/// </summary>
		public OutlineBuilder SetOutlineFont (FontBuilder font)
		{
			SetFont(font);			
			return this;
		}
		
		public OutlineBuilder SetSpacingUnderlineStroke (Stroke stroke)
		{
			SpacingUnderlineStroke = stroke;
			// When no color has been chosen, the font color is used, or black if the font has no
			// color or has Color.None. For example, with a blue outline font, setting only the
			// stroke gives a blue spacing underline.
			if (SpacingUnderlineColor == Color.None)
			{
				SpacingUnderlineColor = Formatting.FontColor == null || Formatting.FontColor == Color.None ? Color.Black : Formatting.FontColor.Value;
			}
			return this;
		}
		
		public OutlineBuilder SetSpacingUnderlineColor (Color color)
		{
			SpacingUnderlineColor = color;
			// A color set on its own also gets a dotted stroke, so the color shows up without a
			// separate stroke call.
			if (SpacingUnderlineStroke == Stroke.None)
			{
				SpacingUnderlineStroke = Stroke.Dotted;
			}
			return this;
		}

		internal ParagraphElement Build()
		{
			// The base style comes from the parent paragraph's outline style, then the paragraph's
			// own style, then the stylesheet default. A style set directly on this element
			// overrides all three, and the user's Formatting values are layered on top.
			var outlineStyle = ParagraphBuilder?.GetStyleSet().OutlineStyle ?? ParagraphBuilder?.GetStyle() ?? StyleSheet.DefaultStyleBuilder();

			return new Outline(
				StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues((StyleBuilder ?? outlineStyle).BuildForParagraph(true, true), Formatting)
				, SpacingUnderlineColor
				, SpacingUnderlineStroke
				, Elements.Select(it => it.Build() as OutlineElement).ToList().AsReadOnly()
				, LevelLeftIndent
				, Caption?.Build() as TextElement);
		}
	}
}
