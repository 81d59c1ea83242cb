/*
 * Adds an outline to a document as the only content of a paragraph inside a new section, and
 * returns the outline builder for further chaining. In both overloads the outline is configured
 * first, then placed in the paragraph, and then linked to that paragraph through SetParent.
 */
using System;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.UserUtils;
namespace Zalsatix.PDFFlow.Builder
{
	public static class OutlineExtensions
	{
        public static OutlineBuilder AddOutline(this DocumentBuilder documentBuilder, Action<OutlineBuilder> configure = null)
        {
            SectionBuilder section = SectionBuilder.New(documentBuilder);
            OutlineBuilder outline = OutlineBuilder.New();
            // The callback runs before the outline is attached to its paragraph.
            configure?.Invoke(outline);
            ParagraphBuilder builder = section.AddParagraph().AddContent(outline);
            // Links the outline to the paragraph that holds it, whose style set Build reads when
            // it picks the outline style.
            outline.SetParent(builder);
            return outline;
        }

        /// <summary>
        /// Without overrides, the section is Letter landscape with 20-unit margins on every side.
        /// </summary>
        public static OutlineBuilder AddOutline(this DocumentBuilder documentBuilder,
            string outlineCaption,
            float levelLeftIndent = 0f,
            FontBuilder outlineFont = null,
            FontBuilder captionFont = null,
            PaperSize paperSize = PaperSize.Letter,
            PageOrientation pageOrientation = PageOrientation.Landscape,
            float marginLeft = 20f,
            float marginTop = 20f,
            float marginRight = 20f,
            float marginBottom = 20f)
        {
            SectionBuilder section = SectionBuilder.New(documentBuilder)
                .SetMargins(new Box(marginLeft, marginTop, marginRight, marginBottom))
                .SetSize(paperSize)
                .SetOrientation(pageOrientation);

            // SetCaption must come before SetCaptionFont, which acts on the caption it created. A
            // missing font argument falls back to the stylesheet default. SetFont returns the base
            // builder type, so the result is cast back.
            OutlineBuilder customOutline = OutlineBuilder.New()
                .SetCaption(outlineCaption)
                .SetLevelLeftIndent(levelLeftIndent)
                .SetCaptionFont(captionFont ?? StyleSheet.DefaultFont())
                .SetFont(outlineFont ?? StyleSheet.DefaultFont()) as OutlineBuilder;
            ParagraphBuilder builder = section.AddParagraph().AddContent(customOutline);
            customOutline.SetParent(builder);
            return customOutline;
        }
	}
}
