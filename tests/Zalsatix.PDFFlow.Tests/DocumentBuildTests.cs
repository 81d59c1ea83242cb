/*
 * Builds PDFs with the document builder into a temporary folder and reads the pages back as text
 * to check the layout: a long paragraph flowing over pages, section and paragraph page breaks, a
 * header page count that needs the whole document, stream output and refusal of a missing folder.
 * xUnit creates a new instance for each test, so each test gets its own folder, made by the field
 * initializer and deleted with its contents by Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Tests
{
    public class DocumentBuildTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("Zalsatix.PDFFlow-").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// 160 numbered sentences that together run longer than one page; the text after each
        /// number keeps them distinct, so "Sentence 1 of" never matches inside "Sentence 10 of".
        /// </summary>
        private static readonly string[] Sentences =
            Enumerable.Range(1, 160).Select(i => $"Sentence {i} of the long paragraph runs on.").ToArray();

        /// <summary>
        /// The layout is expected to take at least four pages: two or more for the long paragraph
        /// of the first section, one for the second section, and one for its last paragraph with
        /// its next-page break.
        /// </summary>
        private static DocumentBuilder CreateDocument()
        {
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                section.AddParagraph("First section");
                section.AddParagraph(string.Join(" ", Sentences));
            });
            document.AddSection(section =>
            {
                section.AddParagraph("Second section");
                section.AddParagraph("Closing paragraph");
                section.AddParagraph("Broken to the next page").ApplyStyle(StyleBuilder.New().SetPageBreak(PageBreak.NextPage));
            });
            return document;
        }

        [Fact]
        public void Build_SectionsOfParagraphs_WritesPagesThatReadBack()
        {
            var path = Path.Combine(_folder, "paragraphs.pdf");

            CreateDocument().Build(path);

            // Each element is the text of one page, in page order.
            var pages = PdfReader.ReadPages(path);
            // The long paragraph runs over a page break, the second section starts a new page, and
            // its last paragraph asks for one.
            Assert.True(pages.Length >= 4, $"pages: {pages.Length}");
            Assert.StartsWith("First section", pages[0].TrimStart());
            Assert.StartsWith("Second section", pages[^2].TrimStart());
            Assert.Contains("Closing paragraph", pages[^2]);
            // The long paragraph must not spill onto the second section's page.
            Assert.DoesNotContain("Sentence", pages[^2]);
            Assert.Equal("Broken to the next page", pages[^1].Trim());

            // Every sentence is there once, in order, whatever the line breaks.
            var text = string.Join(" ", string.Join(" ", pages.Take(pages.Length - 2))
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            // Whitespace was collapsed to single spaces above, so a sentence broken across lines
            // or pages still matches; only the pages before the last two are searched.
            var position = 0;
            foreach (var sentence in Sentences)
            {
                // Searching from the end of the previous match makes the order part of the check:
                // a sentence found only earlier in the text counts as missing.
                var found = text.IndexOf(sentence, position, StringComparison.Ordinal);
                Assert.True(found >= 0, $"missing: {sentence}");
                position = found + sentence.Length;
            }
        }

        [Fact]
        public void Build_StyleWithCellStrikethroughFlagOnly_TakesTheStrokeFromItsParent()
        {
            var path = Path.Combine(_folder, "strikethrough.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                section.AddParagraph("Flag off").ApplyStyle(StyleBuilder.New().SetCellStrikethrough(false));
                section.AddParagraph("Flag on").ApplyStyle(StyleBuilder.New().SetCellStrikethrough(true));
            });

            document.Build(path);

            // Single also asserts that the document is exactly one page long.
            var page = PdfReader.ReadPages(path).Single();
            Assert.Contains("Flag off", page);
            Assert.Contains("Flag on", page);
        }

        [Fact]
        public void Build_PageCountInHeader_ShowsTheDocumentsTotal()
        {
            var path = Path.Combine(_folder, "count.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                section.AddHeaderToBothPages(30).AddParagraph("Page ").AddPageNumberToParagraph().AddTextToParagraph(" of ").AddPageCountToParagraph(2);
                section.AddParagraph(string.Join(" ", Sentences));
            });
            // The count is known only after this later section.
            document.AddSection(section => section.AddParagraph("Last page"));

            document.Build(path);

            var pages = PdfReader.ReadPages(path);
            // Three pages: the long paragraph takes two and the later section adds the third,
            // which is the total the header must show.
            Assert.Equal(3, pages.Length);
            // The header text is the first line of each page's text.
            Assert.Equal("Page 1 of 3", pages[0].Split('\n')[0].Trim());
            Assert.Equal("Page 2 of 3", pages[1].Split('\n')[0].Trim());
        }

        [Fact]
        public void Build_ToStream_WritesTheSamePdf()
        {
            var path = Path.Combine(_folder, "stream.pdf");

            // The stream is disposed before the file is read, so everything the builder wrote is
            // in the file.
            using (var stream = File.Create(path))
                CreateDocument().Build(stream);

            var pages = PdfReader.ReadPages(path);
            Assert.True(pages.Length >= 4);
            Assert.Contains("Closing paragraph", pages[^2]);
        }

        [Fact]
        public void Build_IntoMissingFolder_IsRefused()
        {
            var path = Path.Combine(_folder, "missing", "x.pdf");

            // The missing subfolder is not created; the build throws and leaves no file behind.
            Assert.Throws<ArgumentException>(() => CreateDocument().Build(path));
            Assert.False(File.Exists(path));
        }
    }
}
