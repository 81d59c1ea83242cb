using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;
using Zalsatix.PDFFlow.Core.Utility;
using System;
using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Provides extension methods for the <see cref="ParagraphBuilder"/>
    /// </summary>
    public static class ParagraphExtensions
    {
        /// <summary>
        /// A text element keeps the font it was given; the paragraph font fills in only when the
        /// element's font has no name.
        /// </summary>
        internal static void ApplyParagraphFont(this FormattedTextElementBuilder element, IFont paragraph)
        {
            if (string.IsNullOrEmpty(element.Font.Name))
                element.SetFont(paragraph.Font);
        }

        /// <summary>
        /// Assigns the builder as it is, with no check and no merge with a font already set.
        /// </summary>
        internal static void SetupFont(this FormattedTextElement element, FontBuilder font)
        {
            element.Font = font;
        }

        /// <summary>
        /// Adds tabulation to the paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddTabSymbol(this ParagraphBuilder paragraph)
        {
            TabSymbolElementBuilder tab = TabSymbolElementBuilder.New();
            // An inline image as the last element gets an empty text element after it, so the tab
            // always follows a text element and never sits directly after the image.
            var content = paragraph.Content;
            if (content.Count > 0 && content[content.Count - 1] is InlineImageBuilder)
                paragraph.AddText(string.Empty);
            paragraph.AddContent(tab);
            return paragraph;
        }

        /// <summary>
        /// Appends a list of text to the paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddText(this ParagraphBuilder paragraph, IEnumerable<string> text)
        {
            // A null collection adds nothing and returns null rather than an element.
            if (text == null)
                return null;
            var element = TextElementBuilder.WithContent(text);
            element.SetParent(paragraph);
            paragraph.AddContent(element);
            return element;
        }

        /// <summary>
        /// The factory runs once, and its result is added; a text element gets the paragraph as parent.
        /// </summary>
        internal static ParagraphBuilder AddContent(this ParagraphBuilder paragraph, Func<IParagraphElementBuilder> seed)
        {
            paragraph.AddContent(seed());
            return paragraph;
        }

        /// <summary>
        /// Only text elements get the paragraph as parent, when they are added; other element
        /// kinds are added without one.
        /// </summary>
        internal static ParagraphBuilder AddContent(this ParagraphBuilder paragraph, Func<ICollection<IParagraphElementBuilder>> seed)
        {
            foreach (IParagraphElementBuilder element in seed())
            {
                paragraph.AddContent(element);
                if (element is FormattedTextElementBuilder textPar)
                    textPar.SetParent(paragraph);
            }
            return paragraph;
        }

        /// <summary>
        /// Appends text to paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="text">String</param>
        /// <param name="elementConfig"></param>
        /// <param name="addTabulationSymbol"></param>
        /// <param name="ignoreNewLineSymbol"><c>false</c> if new line symbol should be ignored</param>
        /// <returns></returns>
        public static ParagraphBuilder AddTextToParagraph(this ParagraphBuilder paragraph, string text, Action<FormattedTextElementBuilder> elementConfig = null, bool addTabulationSymbol = false, bool ignoreNewLineSymbol = false)
        {
            // A null text adds nothing and returns null instead of the paragraph, so a chained
            // call after it gets null.
            if (text == null)
                return null;

            if (ignoreNewLineSymbol)
                text = RemoveNewLineSymbols(text);

            // The element gets its parent and joins the content before the callback runs, so the
            // callback sees an element already in the paragraph.
            FormattedTextElementBuilder element = TextElementBuilder.WithContent(text);
            element.SetParent(paragraph);
            paragraph.AddContent(element);

            elementConfig?.Invoke(element);

            // The tab goes after the text element, so it separates this text from whatever comes
            // next.
            if (addTabulationSymbol)
            {
                TabSymbolElementBuilder tab = TabSymbolElementBuilder.New();
                paragraph.AddContent(tab);
            }

            return paragraph;
        }

        /// <summary>
        /// Appends text to paragraph with the specific <see cref="FontBuilder"/>.
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="addTabulationSymbol"></param>
        /// <param name="ignoreNewLineSymbol"><c>false</c> if new line symbol should be ignored</param>
        /// <returns></returns>
        public static ParagraphBuilder AddTextToParagraph(this ParagraphBuilder paragraph, string text, FontBuilder font, bool addTabulationSymbol = false, bool ignoreNewLineSymbol = false)
        {
            // A null text adds nothing and returns null instead of the paragraph.
            if (text == null)
                return null;

            if (ignoreNewLineSymbol)
                text = RemoveNewLineSymbols(text);

            // Here the font is set before the element is added, unlike the callback overload,
            // where configuration runs after adding.
            FormattedTextElementBuilder element = TextElementBuilder.WithContent(text);
            element.SetParent(paragraph);
            element.SetFont(font);
            paragraph.AddContent(element);

            if (addTabulationSymbol)
            {
                TabSymbolElementBuilder tab = TabSymbolElementBuilder.New();
                paragraph.AddContent(tab);
            }

            return paragraph;
        }

        /// <summary>
        /// Append URL to paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="urlValue"></param>
        /// <param name="displayText">Text that should be shown instead of URL</param>
        /// <param name="urlConfig"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddUrlToParagraph(this ParagraphBuilder paragraph, string urlValue, string displayText = null, Action<FormattedTextElementBuilder> urlConfig = null)
        {
            // A null display text shows the URL itself. The callback runs after the element is
            // added.
            FormattedTextElementBuilder element = UrlBuilder.New(urlValue, displayText ?? urlValue);
            element.SetParent(paragraph);
            paragraph.AddContent(element);

            urlConfig?.Invoke(element);
            return paragraph;
        }

        /// <summary>
        /// Append URL to paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="urlValue"></param>
        /// <param name="displayText">Text that should be shown instead of URL</param>
        /// <param name="urlConfig"></param>
        /// <returns>Added element</returns>
        public static FormattedTextElementBuilder AddUrl(this ParagraphBuilder paragraph, string urlValue, string displayText = null, Action<FormattedTextElementBuilder> urlConfig = null)
        {
            // Unlike the method above, the callback runs before the element is added to the
            // paragraph, but after the parent is set.
            FormattedTextElementBuilder element = UrlBuilder.New(urlValue, displayText ?? urlValue);
            element.SetParent(paragraph);
            urlConfig?.Invoke(element);
            paragraph.AddContent(element);
            return element;
        }

        /// <summary>
        /// Appends an array of text to the paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddText(this ParagraphBuilder paragraph, string[] text, FontBuilder font)
        {
            // A null array adds nothing and returns null. The font is set after the element is
            // added.
            if (text == null)
                return null;
            var element = TextElementBuilder.WithContent(text);
            element.SetParent(paragraph);
            paragraph.AddContent(element);
            element.SetFont(font);
            return element;
        }

        /// <summary>
        /// A space followed by a line break collapses to one space first, so no double space
        /// remains. Any other CR is dropped and LF becomes a space. Example: "a \nb" gives "a b",
        /// "a\r\nb" gives "a\nb" and then "a b". The order matters: removing CR first would leave "
        /// \n" sequences that the first replacement no longer catches, and "a \r\nb" would become
        /// "a  b".
        /// </summary>
        private static string RemoveNewLineSymbols(string text)
        {
            return text.Replace(" \n", " ").Replace(" \r\n", " ").Replace("\r", "").Replace('\n', ' ');
        }

        /// <summary>
        /// Appends text to the paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="text"></param>
        /// <param name="elementConfig"></param>
        /// <param name="addTabulationSymbol"></param>
        /// <param name="ignoreNewLineSymbol"><c>false</c> if new line symbol should be ignored</param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddText(this ParagraphBuilder paragraph, string text, Action<FormattedTextElementBuilder> elementConfig = null, bool addTabulationSymbol = false, bool ignoreNewLineSymbol = false)
        {
            // A null text adds nothing and returns null. Otherwise the text element is returned,
            // not any trailing tab.
            if (text == null)
                return null;

            // Line breaks are flattened before the element is built, so the element never holds
            // them.
            if (ignoreNewLineSymbol)
                text = RemoveNewLineSymbols(text);

            FormattedTextElementBuilder element = TextElementBuilder.WithContent(text);
            element.SetParent(paragraph);
            paragraph.AddContent(element);

            // The callback runs after the element is already part of the paragraph.
            elementConfig?.Invoke(element);

            // The tab is added after the text, yet the text element is still what this method
            // returns.
            if (addTabulationSymbol)
            {
                TabSymbolElementBuilder tab = TabSymbolElementBuilder.New();
                paragraph.AddContent(tab);
            }

            return element;
        }

        /// <summary>
        /// Appends page number with custom text to the paragraph
        /// <example>"{0} Page" => "1 Page"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="customText">String to display next to the page number</param>
        /// <param name="offset">Offset to the page number</param>
        /// <param name="font"><see cref="FontBuilder"/></param>
        /// <returns></returns>
        public static ParagraphBuilder AddPageNumberToParagraph(this ParagraphBuilder paragraph, string customText, uint? offset, FontBuilder font)
        {
            // Returns the paragraph and discards the element, so further calls stay on the
            // paragraph.
            paragraph.AddPageNumber(customText, offset, font);
            return paragraph;
        }

        /// <summary>
        /// Appends page number with custom text to the paragraph
        /// <example>"{0} Page" => "1 Page"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="customText">String to display next to the page number</param>
        /// <param name="offset">Offset to the page number</param>
        /// <returns></returns>
        public static ParagraphBuilder AddPageNumberToParagraph(this ParagraphBuilder paragraph, string customText = "", uint? offset = null)
        {
            // An empty font here means no font is forced on the element.
            paragraph.AddPageNumberToParagraph(customText, offset, FontBuilder.NoFont());
            return paragraph;
        }

        /// <summary>
        /// Appends page number with custom text to the paragraph
        /// <example>"{0} Page" => "1 Page"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="customText">String to display next to the page number</param>
        /// <param name="offset">Offset to the page number</param>
        /// <param name="font"><see cref="FontBuilder"/></param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddPageNumber(this ParagraphBuilder paragraph, string customText, uint? offset, FontBuilder font)
        {
            // The element is added first; a font is applied only when the given builder has a
            // value. An empty font leaves the element without its own font, so it can take the
            // paragraph font later.
            FormattedTextElementBuilder element = PageNumberBuilder.New(customText, offset);
            element.SetParent(paragraph);
            paragraph.AddContent(element);

            if (font.HasValue())
                element.SetFont(font);

            return element;
        }

        /// <summary>
        /// Appends page number with custom text to the paragraph
        /// <example>"{0} Page" => "1 Page"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="customText">String to display next to the page number</param>
        /// <param name="offset">Offset to the page number</param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddPageNumber(this ParagraphBuilder paragraph, string customText = "", uint? offset = null)
        {
            // Same as the full overload, with no font forced on the element.
            return paragraph.AddPageNumber(customText, offset, FontBuilder.NoFont());
        }

        /// <summary>
        /// Appends page number with custom text to the paragraph
        /// <example>"{0} Page" => "1 Page"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="customText">String to display next to the page number</param>
        /// <param name="font"><see cref="FontBuilder"/></param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddPageNumber(this ParagraphBuilder paragraph, string customText, FontBuilder font)
        {
            // A null offset is passed through unchanged.
            return paragraph.AddPageNumber(customText, null, font);
        }

        /// <summary>
        /// Appends PageCount with custom text to the paragraph
        /// <example>"Page 1 of {0}" => "Page 1 of 10"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="lengthOfNumber">Length of number</param>
        /// <param name="customText">String to display next to the page count number</param>
        /// <param name="font"><see cref="FontBuilder"/></param>
        /// <returns><see cref="ParagraphBuilder"/></returns>
        public static ParagraphBuilder AddPageCountToParagraph(this ParagraphBuilder paragraph, int lengthOfNumber, string customText, FontBuilder font)
        {
            // The length check in AddPageCount applies here too; the element is discarded and the
            // paragraph returned.
            paragraph.AddPageCount(lengthOfNumber, customText, font);
            return paragraph;
        }

        /// <summary>
        /// Appends PageCount with custom text to the paragraph.
        /// <example> "Page 1 of {0}" => "Page 1 of 10"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="lengthOfNumber">Length of number</param>
        /// <param name="customText">String to display next to the page count number</param>
        /// <returns></returns>
        public static ParagraphBuilder AddPageCountToParagraph(this ParagraphBuilder paragraph, int lengthOfNumber, string customText = "")
        {
            paragraph.AddPageCountToParagraph(lengthOfNumber, customText, FontBuilder.NoFont());
            return paragraph;
        }

        /// <summary>
        /// Appends PageCount with custom text to the paragraph.
        /// <example>"Page 1 of {0}" => "Page 1 of 10"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="lengthOfNumber">Length of number</param>
        /// <param name="customText">String to display next to the page count number</param>
        /// <param name="font"><see cref="FontBuilder"/></param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddPageCount(this ParagraphBuilder paragraph, int lengthOfNumber, string customText, FontBuilder font)
        {
            // The length must be at least 1. The check runs before anything is added, so a bad
            // length leaves the paragraph unchanged.
            if (lengthOfNumber < 1)
                throw new InvalidOperationException("Length of PageCount number must be greater than zero.");

            FormattedTextElementBuilder element = PageCountBuilder.New(customText, lengthOfNumber);
            element.SetParent(paragraph);
            paragraph.AddContent(element);

            // A font is set only when it has a value, as for page numbers.
            if (font.HasValue())
                element.SetFont(font);
            return element;
        }

        /// <summary>
        /// Appends PageCount with custom text to the paragraph.
        /// <example> "Page 1 of {0}" => "Page 1 of 10"</example>
        /// </summary>
        /// <param name="paragraph">ParagraphBuilder</param>
        /// <param name="lengthOfNumber">Length of number</param>
        /// <param name="customText">String to display next to the page count number</param>
        /// <returns></returns>
        public static FormattedTextElementBuilder AddPageCount(this ParagraphBuilder paragraph, int lengthOfNumber, string customText = "")
        {
            return paragraph.AddPageCount(lengthOfNumber, customText, FontBuilder.NoFont());
        }

        /// <summary>
        /// Adds custom tabulator to the paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="position">Position of the tabulator</param>
        /// <param name="tabulationType">Type of the tabulation</param>
        /// <param name="leading">Symbol that should be used to fill space before and after tabulation</param>
        /// <returns></returns>
        public static ParagraphBuilder AddTabulation(this ParagraphBuilder paragraph, float position, TabulationType tabulationType = TabulationType.Left, TabulationLeading leading = TabulationLeading.None)
        {
            // The position is stored as given, with no range check, unlike the percent variant.
            paragraph.Tabs.Add(new Tabulation()
            {
                Leading = leading,
                Position = position,
                Type = tabulationType
            });
            return paragraph;
        }

        /// <summary>
        /// Adds custom percent tabulator to the paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="position">Position of the tabulator</param>
        /// <param name="tabulationType">Type of the tabulation</param>
        /// <param name="leading">Symbol that should be used to fill space before and after tabulation</param>
        /// <returns></returns>
        public static ParagraphBuilder AddTabulationInPercent(this ParagraphBuilder paragraph, float position, TabulationType tabulationType = TabulationType.Left, TabulationLeading leading = TabulationLeading.None)
        {
            // The percent must lie in 0 to 100 inclusive; 0 and 100 are accepted and anything
            // outside throws before any tab is added.
            if (position < 0f || position > 100f)
                throw new ArgumentException(ErrorMessages.FormatTabulationValueErr(position), nameof(position));

            // The percent is turned into an XUnit here, so the tab holds the converted value
            // rather than the raw number.
            paragraph.Tabs.Add(new Tabulation()
            {
                Leading = leading,
                Position = XUnit.FromPercent(position),
                Type = tabulationType
            });
            return paragraph;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> to the <see cref="RepeatingAreaBuilder"/> and returns previous <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static RepeatingAreaBuilder AddParagraphToRepeatingArea(this RepeatingAreaBuilder areaBuilder, Action<ParagraphBuilder> configure = null)
        {
            // The new paragraph is dropped and the area returned, for chaining on the area.
            areaBuilder.AddParagraph(configure);
            return areaBuilder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="RepeatingAreaBuilder"/> and returns previous <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <param name="text">Content text that should be added to the paragraph</param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static RepeatingAreaBuilder AddParagraphToRepeatingArea(this RepeatingAreaBuilder areaBuilder, string text, Action<ParagraphBuilder> configure)
        {
            // The configure callback runs before the text is appended, so any content it adds
            // comes before this text.
            areaBuilder.AddParagraph(configure)
                .AddTextToParagraph(text);

            return areaBuilder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="RepeatingAreaBuilder"/> and returns previous <see cref="RepeatingAreaBuilder"/>
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <param name="text">Content text that should be added to the paragraph</param>
        /// <param name="addTabulationSymbol"></param>
        /// <returns></returns>
        public static RepeatingAreaBuilder AddParagraphToRepeatingArea(this RepeatingAreaBuilder areaBuilder, string text, bool addTabulationSymbol = false)
        {
            // Returns the area, not the new paragraph.
            areaBuilder.AddParagraph(text, addTabulationSymbol);
            return areaBuilder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> to the repeating area.
        /// </summary>
        /// <param name="repeatingAreaBuilder"></param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this RepeatingAreaBuilder repeatingAreaBuilder, Action<ParagraphBuilder> configure)
        {
            // The paragraph comes from the area before configure runs, so the callback works on an
            // existing paragraph.
            ParagraphBuilder builder = ParagraphBuilder.FromArea(repeatingAreaBuilder);
            configure?.Invoke(builder);

            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the repeating area
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <param name="text">Content that should be added to the paragraph</param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this RepeatingAreaBuilder areaBuilder, string text, Action<ParagraphBuilder> configure)
        {
            // Configure runs first, and the text is appended after whatever content it added.
            ParagraphBuilder builder = ParagraphBuilder.FromArea(areaBuilder);
            configure?.Invoke(builder);
            builder.AddText(text);
            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> to the repeating area
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this RepeatingAreaBuilder areaBuilder)
        {
            return ParagraphBuilder.FromArea(areaBuilder);
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> with text to the repeating area
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <param name="text">Content that should be added to the paragraph</param>
        /// <param name="addTabulationSymbol"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this RepeatingAreaBuilder areaBuilder, string text, bool addTabulationSymbol = false)
        {
            // The text element gets the paragraph as parent when added; unlike the AddText path,
            // the text is not checked for null.
            ParagraphBuilder builder = ParagraphBuilder.FromArea(areaBuilder);
            var textElement = TextElementBuilder.WithContent(text);
            builder.AddContent(textElement);

            // The tab goes after the text.
            if (addTabulationSymbol)
            {
                TabSymbolElementBuilder tab = TabSymbolElementBuilder.New();
                builder.AddContent(tab);
            }

            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> with text to the repeating area
        /// </summary>
        /// <param name="areaBuilder"></param>
        /// <param name="text">Content that should be added to the paragraph</param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this RepeatingAreaBuilder areaBuilder, string[] text)
        {
            // With a null array, AddText adds nothing, and the paragraph is still returned.
            ParagraphBuilder builder = ParagraphBuilder.FromArea(areaBuilder);
            builder.AddText(text);
            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> to the <see cref="SectionBuilder"/> and returns previous <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static SectionBuilder AddParagraphToSection(this SectionBuilder sectionBuilder, Action<ParagraphBuilder> configure = null)
        {
            sectionBuilder.AddParagraph(configure);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="SectionBuilder"/> and returns previous <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="text">Content text that should be added to a paragraph</param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static SectionBuilder AddParagraphToSection(this SectionBuilder sectionBuilder, string text, Action<ParagraphBuilder> configure)
        {
            sectionBuilder.AddParagraph(configure)
                .AddTextToParagraph(text);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="SectionBuilder"/> and returns previous <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="text">Content text that should be added to a paragraph</param>
        /// <param name="addTabulationSymbol"></param>
        /// <returns></returns>
        public static SectionBuilder AddParagraphToSection(this SectionBuilder sectionBuilder, string text, bool addTabulationSymbol = false)
        {
            sectionBuilder.AddParagraph(text, addTabulationSymbol);
            return sectionBuilder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> to the <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this SectionBuilder sectionBuilder, Action<ParagraphBuilder> configure)
        {
            // Same order as the area version: the paragraph is made from the section, then
            // configured.
            ParagraphBuilder builder = ParagraphBuilder.New(sectionBuilder);
            configure?.Invoke(builder);

            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="text">Content text that should be added to a paragraph</param>
        /// <param name="configure"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this SectionBuilder sectionBuilder, string text, Action<ParagraphBuilder> configure)
        {
            // Text is appended after whatever configure added.
            ParagraphBuilder builder = ParagraphBuilder.New(sectionBuilder);
            configure?.Invoke(builder);
            builder.AddText(text);
            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> to the <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this SectionBuilder sectionBuilder)
        {
            return ParagraphBuilder.New(sectionBuilder);
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="text">Content that should be added to the paragraph</param>
        /// <param name="addTabulationSymbol"></param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this SectionBuilder sectionBuilder, string text, bool addTabulationSymbol = false)
        {
            // The text element gets the paragraph as parent when added.
            ParagraphBuilder builder = ParagraphBuilder.New(sectionBuilder);
            var textElement = TextElementBuilder.WithContent(text);
            builder.AddContent(textElement);

            if (addTabulationSymbol)
            {
                TabSymbolElementBuilder tab = TabSymbolElementBuilder.New();
                builder.AddContent(tab);
            }

            return builder;
        }

        /// <summary>
        /// Adds <see cref="ParagraphBuilder"/> and text to the <see cref="SectionBuilder"/>
        /// </summary>
        /// <param name="sectionBuilder"></param>
        /// <param name="text">Content that should be added to the paragraph</param>
        /// <returns></returns>
        public static ParagraphBuilder AddParagraph(this SectionBuilder sectionBuilder, string[] text)
        {
            // A null array leaves the paragraph empty.
            ParagraphBuilder builder = ParagraphBuilder.New(sectionBuilder);
            builder.AddText(text);
            return builder;
        }
    }
}
