using System;
using System.IO;
using System.Linq;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;

namespace Zalsatix.PDFFlow.Tests
{
    /// <summary>
    /// Page-level jobs built from the public calls a caller writes: repeating areas, page
    /// numbering, lists and styles.
    /// </summary>
    public class PageSurfaceTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("pdfflow-surface-").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        private string _path;

        private string[] Build(DocumentBuilder document)
        {
            _path = Path.Combine(_folder, Guid.NewGuid() + ".pdf");
            document.Build(_path);
            return PdfReader.ReadPages(_path);
        }

        /// <summary>
        /// The uncompressed objects of the last PDF built.
        /// </summary>
        private string RawPdf() => File.ReadAllText(_path, System.Text.Encoding.Latin1);

        [Fact]
        public void HeaderAndFooter_AreOnEveryPage_AroundTheFlow()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            section.AddHeaderToBothPages(80).AddParagraph("Head line", false);
            section.AddFooterToBothPages(70).AddParagraph("Foot line", false);
            for (var i = 0; i < 80; i++)
                section.AddParagraph($"Body {i}");

            var pages = Build(document);

            Assert.True(pages.Length >= 2);
            foreach (var page in pages)
            {
                var lines = page.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                Assert.Equal("Head line", lines.First());
                Assert.Equal("Foot line", lines.Last());
            }
            // No body line is lost under a header or footer.
            var body = string.Join("\n", pages);
            Assert.All(Enumerable.Range(0, 80), i => Assert.Contains($"Body {i}\n", body));
        }

        [Fact]
        public void PageNumbers_FollowTheSectionStartAndStyle()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection()
                .SetNumerationStyle(NumerationStyle.UpperRoman)
                .SetStartPageNumber(3);
            section.AddFooterToBothPages(30).AddParagraph().AddTextToParagraph("Page ").AddPageNumber();
            for (var i = 0; i < 80; i++)
                section.AddParagraph($"Line {i}");

            var pages = Build(document);

            Assert.Contains("Page III", pages[0]);
            Assert.Contains("Page IV", pages[1]);
        }

        [Fact]
        public void ListStyles_NumberAndBulletTheParagraphs()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            var numbered = StyleBuilder.New().SetListTypeNumbered(NumerationStyle.LowerLatin);
            section.AddParagraph("first").ApplyStyle(numbered);
            section.AddParagraph("second").ApplyStyle(numbered);
            section.AddParagraph("point").ApplyStyle(StyleBuilder.New().SetListTypeBulleted(ListBullet.Dash));

            var text = Build(document)[0];

            Assert.Contains("a. first", text);
            Assert.Contains("b. second", text);
            Assert.DoesNotContain(". point", text);
            Assert.Contains("point", text);
        }

        [Fact]
        public void OutlineParagraphs_BecomeBookmarks()
        {
            var document = DocumentBuilder.New();
            var section = document.AddSection();
            section.AddParagraph("Chapter One").SetOutline();
            section.AddParagraph("Body text");
            section.AddParagraph("Part A").SetOutline(1);

            Build(document);

            Assert.Contains("/Title (Chapter One)", RawPdf());
            Assert.Contains("/Title (Part A)", RawPdf());
            Assert.DoesNotContain("/Title (Body text)", RawPdf());
        }

        [Fact]
        public void Url_IsShownWithALinkAnnotation()
        {
            var document = DocumentBuilder.New();
            document.AddSection().AddParagraph("See ").AddUrlToParagraph("https://example.com", "the site");

            var text = Build(document)[0];

            Assert.Contains("See the site", text);
            Assert.Contains("/Subtype /Link", RawPdf());
            Assert.Contains("example.com", RawPdf());
        }

        [Fact]
        public void DocumentParagraphStyle_IsInheritedUnlessAParagraphHasItsOwn()
        {
            var document = DocumentBuilder.New()
                .SetParagraphStyle(StyleBuilder.New().SetFontBold());
            var section = document.AddSection();
            section.AddParagraph("Bold text");
            section.AddParagraph("Plain text").ApplyStyle(StyleBuilder.New().SetFontSize(9));

            Build(document);

            var pdf = RawPdf();
            Assert.Contains("/BaseFont /Helvetica-Bold", pdf);
            Assert.Matches(@"/BaseFont /Helvetica(?![-\w])", pdf);
        }

        [Fact]
        public void SectionSetup_RefusesWrongValues()
        {
            var section = DocumentBuilder.New().AddSection();

            Assert.Throws<InvalidSizeException>(() => section.AddHeaderToBothPages(0));
            Assert.Throws<System.NotSupportedException>(() => section.SetNumerationStyle(NumerationStyle.LowerLatin));
            Assert.Throws<InvalidSizeException>(() => section.SetSize(PaperSize.Undefined));
        }
    }
}
