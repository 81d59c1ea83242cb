/*
 * Builds small PDFs through the public builder calls and checks each result three ways: the page
 * text read back, word positions and page numbers from PdfReader.ReadWords, and the raw file or
 * content stream for fonts, links, outline titles, colours and drawn lines. Build writes each
 * document to a new GUID-named file in the instance's temporary folder and records its path in
 * _path, so RawPdf, ReadWords and ReadContent always refer to the last document built; a test that
 * builds twice must read between builds. Positions are in points measured from the top-left of a
 * Letter page 792 points high, with 20 pt margins.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Tests
{
    /// <summary>
    /// Page and text jobs built from the public calls a caller writes: repeating areas, page
    /// numbering, outlines, lists, links, fonts, text placement and styles.
    /// </summary>
    public class PageSurfaceTests : IDisposable
    {
        /// <summary>
        /// Fixed path to a DejaVu Sans file on the test machine; the font test embeds it and fails
        /// if it is not there.
        /// </summary>
        private const string TrueTypeFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        private readonly string _folder = Directory.CreateTempSubdirectory("Zalsatix.PDFFlow-surface-").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Set by Build and read by RawPdf and by the reader calls that take a path, so it always
        /// points at the most recent PDF.
        /// </summary>
        private string _path;

        private string[] Build(DocumentBuilder document)
        {
            // A fresh GUID name for each build, so several builds in one test never overwrite each
            // other.
            _path = Path.Combine(_folder, Guid.NewGuid() + ".pdf");
            document.Build(_path);
            return PdfReader.ReadPages(_path);
        }

        /// <summary>
        /// The objects of the last PDF built; page contents are compressed, the rest is not.
        /// </summary>
        private string RawPdf() => File.ReadAllText(_path, System.Text.Encoding.Latin1);

        /// <summary>
        /// Repeats a word with single spaces between; for example, Words("just", 3) gives "just
        /// just just".
        /// </summary>
        private static string Words(string word, int count) => string.Join(" ", Enumerable.Repeat(word, count));

        [Fact]
        public void HeaderFooterAndPlacedArea_AreOnEveryPage_AroundTheFlow()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            section.AddHeaderToBothPages(80).AddParagraph("Head line", false);
            section.AddFooterToBothPages(70).AddParagraph("Foot line", false);
            // A repeating area placed by coordinates; the checks below expect "Stamp" on every
            // page near x 300.5 and top 400.
            RepeatingAreaBuilder.New(false, RepeatingAreaType.Coordinates, section).SetPosition(300, 400, 200, 30).AddParagraph("Stamp");
            // Eighty body lines overflow onto at least a second page, so the repeating parts are
            // checked on more than one page.
            for (var i = 0; i < 80; i++)
                section.AddParagraph($"Body{i}");

            var pages = Build(document);

            Assert.True(pages.Length >= 2);
            foreach (var page in pages)
            {
                // Empty lines are dropped and entries trimmed, so the first and last lines are the
                // header and footer text themselves.
                var lines = page.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                Assert.Equal("Head line", lines.First());
                Assert.Equal("Foot line", lines.Last());
            }
            var words = PdfReader.ReadWords(_path);
            // Comparing against 1..pages.Length demands exactly one stamp on each page, in page
            // order, within 1 pt across and 3 pt down.
            Assert.Equal(Enumerable.Range(1, pages.Length), words.Where(w => w.Text == "Stamp" && Math.Abs(w.Left - 300.5) < 1 && Math.Abs(w.Top - 400) < 3).Select(w => w.Page));
            // Every body line is there, between the header's bottom and the footer's top.
            var body = words.Where(w => w.Text.StartsWith("Body")).ToList();
            Assert.Equal(Enumerable.Range(0, 80).Select(i => $"Body{i}"), body.Select(w => w.Text));
            // The header band ends at 20 + 80 = 100 and the footer band starts 20 + 70 = 90 above
            // the bottom, so a word's top may go at most to 792 − 90 = 702 minus its own height.
            Assert.All(body, w => Assert.InRange(w.Top, 100, 792 - 90 - (w.Bottom - w.Top)));
        }

        [Fact]
        public void PageNumbersAndCount_FollowTheSectionStartAndStyle()
        {
            var document = DocumentBuilder.New();
            // The start number shifts only the numbering: the two pages show III and IV, while the
            // count still says 2.
            var section = document.AddSection()
                .SetNumerationStyle(NumerationStyle.UpperRoman)
                .SetStartPageNumber(3);
            section.AddFooterToBothPages(30).AddParagraph().AddTextToParagraph("Page ").AddPageNumber().ToParagraph().AddPageCount(1, " of ");
            for (var i = 0; i < 80; i++)
                section.AddParagraph($"Line {i}");

            var pages = Build(document);

            Assert.Equal(2, pages.Length);
            Assert.Contains("Page III of 2", pages[0]);
            Assert.Contains("Page IV of 2", pages[1]);
        }

        [Fact]
        public void PageNumberBehindATab_IsEmptyOnThePagesWithinItsOffset()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            var footer = section.AddFooterToBothPages(60);
            foreach (var type in new[] { TabulationType.Left, TabulationType.Center, TabulationType.Right })
                footer.AddParagraph().AddTabulation(200, type).AddTextToParagraph(type + " page", null, true).AddPageNumberToParagraph("#", 1);
            for (var i = 0; i < 80; i++)
                section.AddParagraph($"Line {i}");

            var pages = Build(document);

            Assert.Equal(2, pages.Length);
            Assert.DoesNotContain("#", pages[0]);
            foreach (var type in new[] { "Left", "Center", "Right" })
            {
                Assert.Contains(type + " page", pages[0]);
                // One or more spaces of tab spacing, then "#2" at the end of the line.
                Assert.Matches(type + @" page +#2\n", pages[1]);
            }
        }

        [Fact]
        public void OutlineParagraphs_BecomeBookmarks_ListedWithLinksByAddOutline()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            section.AddParagraph("Chapter One").SetOutline();
            // Sixty body lines push "Part A" onto page 2, so the outline lists two different page
            // numbers.
            for (var i = 0; i < 60; i++)
                section.AddParagraph($"Body text {i}");
            section.AddParagraph("Part A").SetOutline(1);
            // The contents page is added after the body, which is why the last page read back is
            // taken as the outline.
            document.AddOutline("Contents", 20);

            var outline = Build(document).Last();

            var pdf = RawPdf();
            Assert.Contains("/Title (Chapter One)", pdf);
            Assert.Contains("/Title (Part A)", pdf);
            // Only paragraphs marked with SetOutline become bookmarks.
            Assert.DoesNotContain("/Title (Body text", pdf);
            Assert.Contains("Contents", outline);
            Assert.Matches(@"\nChapter One +1\n", outline);
            // The leading spaces after the line break show the level-1 entry indented under the
            // chapter.
            Assert.Matches(@"\n +Part A +2\n", outline);
            Assert.Equal(6, Regex.Matches(pdf, @"/Subtype /Link\s*/Dest \d+ 0 R").Count);
        }

        [Fact]
        public void Lists_AreNumberedAsTheirStylesAndTheDocumentListStyleSay()
        {
            // The document list style supplies upper Roman numbering with hierarchic numbers to
            // paragraphs that set only a list level.
            var document = DocumentBuilder.New()
                .SetListStyle(StyleBuilder.New().SetListTypeNumbered(NumerationStyle.UpperRoman).SetListHierarchicNumeration(true));
            var section = document.AddSection();
            section.AddParagraph("Tools").ApplyStyle(StyleBuilder.New().SetListLevel(0u));
            section.AddParagraph("Saw").ApplyStyle(StyleBuilder.New().SetListLevel(1u));
            section.AddParagraph("Paint").ApplyStyle(StyleBuilder.New().SetListLevel(0u));
            // A plain paragraph between lists; the lower Latin list after it is expected to start
            // again at "a".
            section.AddParagraph("Notes");
            var numbered = StyleBuilder.New().SetListTypeNumbered(NumerationStyle.LowerLatin);
            section.AddParagraph("first").ApplyStyle(numbered);
            section.AddParagraph("second").ApplyStyle(numbered);
            section.AddParagraph("Notes");
            section.AddParagraph("point").ApplyStyle(StyleBuilder.New().SetListTypeBulleted(ListBullet.Dash));

            var lines = Build(document)[0].Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            // Level 1 under "I" gives "I.I."; level 0 then carries on to "II.", and the separate
            // lower Latin list numbers "a." and "b.".
            Assert.Equal(new[] { "I. Tools", "I.I. Saw", "II. Paint", "Notes", "a. first", "b. second", "Notes" }, lines[..7]);
            Assert.EndsWith(" point", lines[7]);
            // A dash bullet carries no numbering, so the line has no period.
            Assert.DoesNotContain(".", lines[7]);
        }

        [Fact]
        public void Urls_AreShownInTheirStyleWithLinkAnnotations()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            section.AddParagraph("See ").AddUrl("https://example.com/a", "the site");
            // AddUrlToParagraph without display text shows the address itself, in the bold URL
            // style set on the paragraph.
            section.AddParagraph("Or ").SetUrlStyle(StyleBuilder.New().SetFontBold()).AddUrlToParagraph("https://example.com/b");

            var text = Build(document)[0];

            Assert.Contains("See the site", text);
            Assert.Contains("Or https://example.com/b", text);
            var pdf = RawPdf();
            Assert.Equal(2, Regex.Matches(pdf, "/Subtype /Link").Count);
            // In the raw file each '/' of the address is written as the PDF octal escape \057
            // (0x2F).
            Assert.Contains(@"/URI (https:\057\057example.com\057a)", pdf);
            Assert.Contains(@"/URI (https:\057\057example.com\057b)", pdf);
            // The default link is blue and underlined; the paragraph's URL style makes the other bold.
            var content = PdfReader.ReadContent(_path);
            // "0 0 1 rg" sets the fill colour to RGB blue in the content stream.
            Assert.Contains("0 0 1 rg", content);
            // A line-to followed by a stroke; exactly one means the default link is underlined and
            // the bold one is not.
            Assert.Single(Regex.Matches(content, @" l\nS"));
            Assert.Contains("/BaseFont /Helvetica-Bold", pdf);
        }

        [Fact]
        public void Fonts_StandardStyledTrueTypeEncodedAndCjk_AreUsed()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            section.AddParagraph()
                .AddTextToParagraph("Bold", Fonts.Helvetica(12).SetBold())
                .AddTextToParagraph(" Italic", FontBuilder.New().With(FontNames.Times, 12).SetItalic())
                .AddTextToParagraph(" Under", FontBuilder.New().With(FontNames.Courier, 12).SetUnderline());
            section.AddParagraph().AddTextToParagraph("Žluťoučký кот", FontBuilder.New().FromFile(TrueTypeFile, 12));
            // Standard Helvetica with the CP1251 encoding, so the Cyrillic text is shown without
            // an embedded font.
            section.AddParagraph().AddTextToParagraph("Привет", FontBuilder.New().With(FontNames.Helvetica, 12).SetEncodingName(EncodingNames.CP1251));
            section.AddParagraph().AddTextToParagraph("日本語", FontBuilder.New().With(FontNamesJapanese.MS_Mincho, 12));
            section.AddParagraph().AddTextToParagraph("中文", FontBuilder.New().With(FontNamesChineseSimplified.SimSun, 12));
            section.AddParagraph().AddTextToParagraph("中文", FontBuilder.New().With(FontNamesChineseTraditional.MingLiU, 12));
            section.AddParagraph().AddTextToParagraph("한국어", FontBuilder.New().With(FontNamesKorean.Batang, 12).SetBold());
            // A second document, made before the first is built, makes the same font available
            // in its own PDF.
            var second = DocumentBuilder.New();
            // Built below before the first document, then checked at once, because the next Build
            // moves _path to another file.
            second.AddSection().AddParagraph().AddTextToParagraph("日本", FontBuilder.New().With(FontNamesJapanese.MS_Mincho, 12));

            Build(second);
            // The trailing "\n" keeps a longer name such as one with ",Bold" from matching.
            Assert.Contains("/BaseFont /MS-Mincho\n", RawPdf());

            var text = Build(document)[0];

            Assert.Contains("Bold Italic Under", text);
            Assert.Contains("Žluťoučký кот", text);
            Assert.Contains("Привет", text);
            var pdf = RawPdf();
            foreach (var font in new[] { "Helvetica-Bold", "Times-Italic", "Courier", "MS-Mincho", "SimSun", "MingLiU", "Batang,Bold" })
                Assert.Contains("/BaseFont /" + font + "\n", pdf);
            // An embedded TrueType font carries a subset tag of uppercase letters and '+' before
            // its name.
            Assert.Matches(@"/BaseFont /[A-Z]+\+DejaVuSans", pdf);
            // FontFile2 holds the embedded TrueType program of the file font.
            Assert.Contains("/FontFile2", pdf);
            // Each of the four CJK fonts is expected with its own CMap encoding.
            foreach (var encoding in new[] { "90ms-RKSJ-H", "GBK-EUC-H", "ETen-B5-H", "KSCms-UHC-H" })
                Assert.Contains("/Encoding /" + encoding, pdf);
            // The underline is the only line drawn.
            Assert.Single(Regex.Matches(PdfReader.ReadContent(_path), @" l\nS"));
        }

        [Fact]
        public void ParagraphFont_ReachesTextWithoutAFontOfItsOwn_AndTheTextsOwnFontWins()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            // The paragraph font, Times 16, is used for "Serif"; " Mono" has its own font, Courier
            // 8.
            section.AddParagraph("Serif").SetFont(FontBuilder.New().With(FontNames.Times, 16))
                .AddTextToParagraph(" Mono", FontBuilder.New().With(FontNames.Courier, 8));
            // The paragraph font is the only font the "日本語" text gets, since AddText is given
            // none.
            section.AddParagraph().SetFont(FontBuilder.New().With(FontNamesJapanese.MS_Mincho, 12)).AddText("日本語");

            var text = Build(document)[0];

            Assert.Contains("日本語", text);
            var pdf = RawPdf();
            Assert.Contains("/BaseFont /Times-Roman\n", pdf);
            Assert.Contains("/BaseFont /Courier\n", pdf);
            // No Helvetica anywhere shows that no text fell back to it.
            Assert.DoesNotContain("/BaseFont /Helvetica", pdf);
            var words = PdfReader.ReadWords(_path);
            var serif = words.Single(w => w.Text == "Serif");
            var mono = words.Single(w => w.Text == "Mono");
            // The sizes are 16 and 8, a ratio of 2, so word heights must differ by more than 1.5
            // times.
            Assert.True(serif.Bottom - serif.Top > 1.5 * (mono.Bottom - mono.Top));
        }

        [Fact]
        public void AWordThatDoesNotFitAfterTextOnTheLine_MovesWholeToTheNextLine()
        {
            var document = DocumentBuilder.New();
            // Courier characters are 0.6 em wide, 6 pt at size 10, so the 572 pt text area holds
            // 95 of them (572 / 6 ≈ 95.3).
            var courier = FontBuilder.New().With(FontNames.Courier, 10);
            // 91 of the 95 characters a Courier 10 line holds leave no room for "Longword".
            document.AddSection().AddParagraph().AddTextToParagraph(new string('a', 90) + " ", courier)
                .AddTextToParagraph("Longword tail", courier);

            var lines = Build(document)[0].Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            // Exactly two lines; the space left at the end of the first is removed by the trim.
            Assert.Equal(new[] { new string('a', 90), "Longword tail" }, lines);
        }

        [Fact]
        public void TabsAlignmentSpacingAndIndent_PlaceTheWords()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            // A right tab stop at 200 with a dot leader; "Left" goes before it and "Right" is
            // aligned to end at the stop.
            section.AddParagraph().AddTabulation(200, TabulationType.Right, TabulationLeading.DotBottom)
                .AddTextToParagraph("Left", null, true).AddTextToParagraph("Right");
            // Two tab stops added with no arguments; the checks expect x, y and z about 36 pt
            // apart from x 20.
            section.AddParagraph().AddTabulation().AddTabulation()
                .AddTextToParagraph("x").AddTabSymbol().AddTextToParagraph("y").AddTabSymbol().AddTextToParagraph("z");
            section.AddParagraph("centered").ApplyStyle(StyleBuilder.New().SetHorizontalAlignment(HorizontalAlignment.Center));
            section.AddParagraph("righted").ApplyStyle(StyleBuilder.New().SetHorizontalAlignment(HorizontalAlignment.Right));
            section.AddParagraph(Words("just", 70)).ApplyStyle(StyleBuilder.New().SetJustifyAlignment(true));
            section.AddParagraph(Words("spaced", 40)).ApplyStyle(StyleBuilder.New().SetLineSpacing(2));
            section.AddParagraph(Words("indent", 40)).ApplyStyle(StyleBuilder.New().SetFirstLineIndent(50));

            Build(document);

            var words = PdfReader.ReadWords(_path);
            (double Left, double Top, double Right, double Bottom) Word(string text) => words.Where(w => w.Text == text).Select(w => (w.Left, w.Top, w.Right, w.Bottom)).Single();
            // Groups the matching words into lines by their top, giving each line as [top,
            // leftmost left, rightmost right].
            double[][] Lines(string text) => words.Where(w => w.Text == text).GroupBy(w => w.Top).Select(g => new[] { g.Key, g.Min(w => w.Left), g.Max(w => w.Right) }).ToArray();
            // The text area runs from x 20 to 592 on a Letter page with 20 pt margins.
            Assert.InRange(Word("Right").Right, 219, 221.5);
            // The dot leader is expected to appear as a stroked line.
            Assert.Contains(" l\nS", PdfReader.ReadContent(_path));
            Assert.InRange(Word("y").Left, 55.5, 57.5);
            Assert.InRange(Word("z").Left, 91.5, 93.5);
            // The centre of the text area is (20 + 592) / 2 = 306.
            Assert.InRange((Word("centered").Left + Word("centered").Right) / 2, 305, 307);
            Assert.InRange(Word("righted").Right, 590, 592.5);
            var justified = Lines("just");
            Assert.True(justified.Length >= 3);
            // Every justified line but the last reaches the right edge at 592; the last is left
            // short, under 560.
            Assert.All(justified[..^1], line => Assert.InRange(line[2], 590, 592.5));
            Assert.True(justified[^1][2] < 560);
            var spaced = Lines("spaced");
            // With spacing 2 the distance between line tops is expected within 1.9 to 2.1 times
            // that of the justified paragraph's lines.
            Assert.InRange(spaced[1][0] - spaced[0][0], 1.9 * (justified[1][0] - justified[0][0]), 2.1 * (justified[1][0] - justified[0][0]));
            var indented = Lines("indent");
            // The first line starts at 20 + 50 = 70, the next line back at the margin, 20.
            Assert.InRange(indented[0][1], 69.5, 71.5);
            Assert.InRange(indented[1][1], 19.5, 21.5);
        }

        [Fact]
        public void Styles_AreInheritedDownToTheElement_AndPlaceItemsOnPages()
        {
            var documentStyle = StyleBuilder.New().SetFontName(FontNames.Times);
            // The section style derives from the document style, so it keeps Times and adds size
            // 14.
            var sectionStyle = StyleBuilder.New(documentStyle).SetFontSize(14);
            var document = DocumentBuilder.New().ApplyStyle(documentStyle);
            var section = document.AddSection().ApplyStyle(sectionStyle);
            section.AddHeaderToBothPages(40).AddParagraph("Head");
            section.AddParagraph("Inherited").AddText(" slanted").ApplyStyle(StyleBuilder.New(sectionStyle).SetFontItalic());
            // Bold, a 2 pt solid red border, a grey background and a 30 pt top margin.
            section.AddParagraph("Boxed").ApplyStyle(StyleBuilder.New(sectionStyle).SetFontBold()
                .SetBorder(2, Stroke.Solid, Color.Red).SetBackColor(Color.Gray).SetMarginTop(30));
            section.AddParagraph("Next").ApplyStyle(StyleBuilder.New(sectionStyle).SetPageBreak(PageBreak.NextPage));
            section.AddParagraph("Odd").ApplyStyle(StyleBuilder.New(sectionStyle).SetPageBreak(PageBreak.NextOddPage));

            var pages = Build(document);

            var pdf = RawPdf();
            Assert.Contains("/BaseFont /Times-Roman", pdf);
            Assert.Contains("/BaseFont /Times-Bold", pdf);
            Assert.Contains("/BaseFont /Times-Italic", pdf);
            Assert.DoesNotContain("Helvetica", pdf);
            var content = PdfReader.ReadContent(_path);
            // No text is set at size 11 anywhere in the content streams.
            Assert.DoesNotContain(" 11 Tf", content);
            // Red stroke colour followed by a 2 pt line width: the border of "Boxed".
            Assert.Contains("1 0 0 RG\n2 w", content);
            // 0.502 is 128 / 255 rounded, the fill colour the grey background is expected to give.
            Assert.Contains("0.502 0.502 0.502 rg", content);
            var words = PdfReader.ReadWords(_path);
            // The gap above "Boxed" must exceed its 30 pt top margin.
            Assert.True(words.Single(w => w.Text == "Boxed").Top - words.Single(w => w.Text == "Inherited").Bottom > 30);
            // "Next" starts page 2; "Odd" asks for the next odd page, and the next after 2 is 3.
            Assert.Equal(new[] { 1, 1, 2, 3 }, new[] { "Inherited", "Boxed", "Next", "Odd" }.Select(t => words.Single(w => w.Text == t).Page));
            Assert.Equal(3, pages.Length);
            Assert.All(pages, page => Assert.Contains("Head", page));

            // A heading kept with the next paragraph moves to the next page when only it would fit.
            int HeadingPage(bool keep)
            {
                // Fifty-five lines leave room at the bottom of page 1 for the heading, but not for
                // the 30-word paragraph after it.
                var kept = DocumentBuilder.New();
                var flow = kept.AddSection();
                for (var i = 0; i < 55; i++)
                    flow.AddParagraph($"Line {i}");
                flow.AddParagraph("Heading").ApplyStyle(StyleBuilder.New().SetKeepWithNext(keep));
                flow.AddParagraph(Words("body", 30));
                // This reuses Build, so _path now points at this document; the earlier reads are
                // already done.
                Build(kept);
                return PdfReader.ReadWords(_path).Single(w => w.Text == "Heading").Page;
            }
            Assert.Equal(1, HeadingPage(false));
            // Kept with its next paragraph, the heading moves with it to page 2.
            Assert.Equal(2, HeadingPage(true));
        }

        [Fact]
        public void PageAndTextSetup_RefusesWrongValues()
        {
            var section = DocumentBuilder.New().AddSection();

            // A header height of 0 is refused.
            Assert.Throws<InvalidSizeException>(() => section.AddHeaderToBothPages(0));
            // The section numbering style does not take lower Latin, which list styles above do
            // take.
            Assert.Throws<System.NotSupportedException>(() => section.SetNumerationStyle(NumerationStyle.LowerLatin));
            Assert.Throws<InvalidSizeException>(() => section.SetSize(PaperSize.Undefined));
            // A page count argument of 0 is refused.
            Assert.Throws<InvalidOperationException>(() => section.AddParagraph().AddPageCount(0));
            // A tab stop at 101 percent, beyond the full width, is refused.
            Assert.Throws<ArgumentException>(() => section.AddParagraph().AddTabulationInPercent(101));

            // Tab stops are measured from the left edge, so a centred paragraph cannot have them.
            var document = DocumentBuilder.New();
            document.AddSection().AddParagraph().AddTabulation(100).AddTextToParagraph("a", null, true)
                .ApplyStyle(StyleBuilder.New().SetHorizontalAlignment(HorizontalAlignment.Center));
            // The tab stop and the centring are accepted when set; the error comes only when the
            // document is built.
            Assert.Throws<ArgumentException>(() => Build(document));
        }

        [Fact]
        public void UnsetSizes_HashAlike_AsTheyAreEqual()
        {
            // Three values but a count of 2: the test expects the NaN size and XUnit.Null to
            // collapse into one entry, distinct from XUnit.Zero.
            var sizes = new System.Collections.Generic.HashSet<XUnit> { XUnit.Null, new XUnit(float.NaN, MeasurementUnit.Inch), XUnit.Zero };

            Assert.Equal(2, sizes.Count);
            Assert.Contains(XUnit.Null, sizes);
        }
    }
}
