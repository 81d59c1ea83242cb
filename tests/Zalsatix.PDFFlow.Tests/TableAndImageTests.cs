/*
 * Builds PDFs with the document builder's tables, images, inline images and lines, then checks
 * them by reading the files back through PdfReader as word boxes, page text, inflated content
 * streams and pdfimages' list. Each test writes into a temporary folder that the class creates per
 * instance and deletes in Dispose. Positions are checked in points on a Letter page with 20-point
 * margins, so 572 points of width are left for content, and y values from the content streams
 * become distances from the top by subtracting them from 792. Test images are made in memory: a
 * red PNG assembled chunk by chunk with its own CRC-32, and a small JPEG kept as base64.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Tests
{
    public class TableAndImageTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, and Dispose
        /// removes it with all the PDFs and images written there.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("Zalsatix.PDFFlow-").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void Build_Tables_PlacesCellsByWidthsSpansAndStylesWithNestedTables()
        {
            var path = Path.Combine(_folder, "tables.pdf");
            // Collects the Index that OnRowAdded passes for each row; it is compared with 0 to 3
            // at the end.
            var added = new List<int>();
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // The order document's head: a 60/40 table with a nested table in each cell.
                var head = section.AddTable().SetWidth(XUnit.FromPercent(100))
                    .AddColumnPercentToTable("", 60)
                    .AddColumnPercentToTable("", 40)
                    .AddRow()
                    .AddCell("Client").SetHorizontalAlignment(HorizontalAlignment.Right).ToRow()
                    .AddCell("Document").SetHorizontalAlignment(HorizontalAlignment.Right).ToTable();
                // Both nested tables go into the same row of the head table, one per cell, so
                // their first rows (Name and Date) must start at the same height.
                var row = head.AddRow();
                row.AddCell().AddTable().SetWidth(XUnit.FromPercent(100))
                    .AddColumnPercentToTable("", 25).AddColumnPercentToTable("", 75)
                    .AddRow().AddCellToRow("Name").AddCellToRow("Acme").ToTable()
                    .AddRow().AddCellToRow("Phone").AddCellToRow("555");
                row.AddCell().AddTable().SetWidth(XUnit.FromPercent(100))
                    .AddColumnPercentToTable("", 40).AddColumnPercentToTable("", 60)
                    .AddRow().AddCellToRow("Date").AddCellToRow("2026-12-13");
                head.SetMarginBottom(10);

                var table = section.AddTable()
                    .AddColumnPercentToTable("Code", 20)
                    .AddColumnPercentToTable("Description", 50)
                    .AddColumnPercentToTable("Qty", 30)
                    .SetAltRowStyleBackColor(Color.Gray)
                    .OnRowAdded(r =>
                    {
                        added.Add(r.Index);
                        // Index 2 is the third row added, the C1 row; its green fill shows up as
                        // the fill colour 0 1 0 rg in the content.
                        if (r.Index == 2)
                            r.SetBackColor(Color.Green);
                    });
                // L1..L3 spans two rows; the second row holds its place with an empty cell.
                table.AddRow().AddCellToRow("L1\nL2\nL3", 0, 2).AddCellToRow("a1").AddCellToRow("b1");
                table.AddRow().AddCellToRow().AddCellToRow("a2").AddCellToRow("b2");
                // The dashed red border of width 2 on the 9 cell is what the RG, w and dash-array
                // pattern at the end looks for.
                table.AddRow().AddCellToRow("C1").AddCellToRow("Item").AddCell("9").SetBorder(Stroke.Dashed, Color.Red, 2);
                // The 2 makes Total cover the first two columns, which is why 27 lines up with 9
                // in the third.
                table.AddRow().AddCellToRow("Total", 2).AddCellToRow("27");
            });

            document.Build(path);

            // Keyed by text, so each word used here must appear once in the document; a repeated
            // word would make ToDictionary throw.
            var words = PdfReader.ReadWords(path).ToDictionary(w => w.Text);
            // Letter less 20 points of margin each side leaves 572 points for the tables.
            Assert.InRange(words["Client"].Right, 20 + 0.6 * 572 - 2, 20 + 0.6 * 572);
            Assert.InRange(words["Document"].Right, 592 - 2, 592);
            Assert.Equal(words["Name"].Top, words["Date"].Top, 1.0);
            // The nested table is 100 percent of its 343.2-point cell, so its 75 percent column
            // starts 85.8 points in, at 105.8.
            Assert.Equal(20 + 0.6 * 572 * 0.25, words["Acme"].Left, 1.0);
            // The second cell starts at 363.2 and is 228.8 wide; 40 percent of that puts the value
            // column at 363.2 + 91.52 = 454.72.
            Assert.Equal(20 + 0.6 * 572 + 0.4 * 572 * 0.4, words["2026-12-13"].Left, 1.0);
            // Phone is in the nested table's second row, so it lies below Name, and the head table
            // stands above the main table, so Phone lies above C1.
            Assert.True(words["Phone"].Top > words["Name"].Bottom && words["Phone"].Top < words["C1"].Top);
            // Percent columns are shares of the width.
            Assert.Equal(0.2 * 572, words["Item"].Left - words["C1"].Left, 1.0);
            Assert.Equal(0.5 * 572, words["9"].Left - words["Item"].Left, 1.0);
            // The spanning cell's three lines stretch the second of its rows, not the first.
            Assert.True(words["b2"].Top < words["L3"].Top && words["C1"].Top > words["L3"].Bottom);
            Assert.Equal(words["C1"].Left, words["Total"].Left, 1.0);
            Assert.Equal(words["9"].Left, words["27"].Left, 1.0);

            // OnRowAdded reports each of the four rows once, in the order they were added, the row
            // under the span included.
            Assert.Equal(new[] { 0, 1, 2, 3 }, added);
            var content = PdfReader.ReadContent(path);
            Assert.Contains("0 1 0 rg", content);
            // The alternate row style's Color.Gray is written as 0.502 for each channel, that is
            // 128 of 255.
            Assert.Contains("0.502 0.502 0.502 rg", content);
            // 1 0 0 RG sets a red stroke, 2 w a width of 2, and a dash array starting with a digit
            // shows the stroke is dashed.
            Assert.Matches(@"1 0 0 RG\s+2 w\s+\[\d", content);
        }

        [Fact]
        public void Build_BorderAndFooterFontCallbacksOnAFreshTable_AndACellsOverflowAction_AreDrawn()
        {
            var path = Path.Combine(_folder, "callbacks.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // The border and footer font are set through callbacks before any row exists; the
                // checks below show they still reach the drawn table.
                var table = section.AddTable()
                    .AddColumnPercentToTable("", 30)
                    .AddColumnPercentToTable("", 70)
                    .SetBorder(b => b.SetColor(Color.Blue).SetWidth(3))
                    .SetFooterRowStyleFont(f => f.SetSize(20));
                // The text is too long for the 30 percent column, so Ellipsis must cut it and end
                // it with three dots.
                table.AddRow().AddCell("ABCDEFGHIJKLMNOPQRSTUVWXYZABCDEFGHIJ").SetOverflowAction(TextOverflowAction.Ellipsis).ToRow()
                    .AddCellToRow("Item");
                table.AddRow().SetRowType(TableRowType.Footer).AddCellToRow("Total", 2);
            });

            document.Build(path);

            var words = PdfReader.ReadWords(path).ToDictionary(w => w.Text);
            // The one word starting with ABC must keep at least ABCDEFG and end with three dots,
            // showing the text was cut rather than wrapped.
            Assert.Matches(@"^ABCDEFG\w*\.\.\.$", words.Keys.Single(k => k.StartsWith("ABC")));
            // A 20-point footer font gives a word box about 20 points tall; the range allows 2
            // points either way.
            Assert.InRange(words["Total"].Bottom - words["Total"].Top, 18, 22);
            // Blue stroke and a width of 3, as set in the border callback.
            Assert.Matches(@"0 0 1 RG\s+3 w", PdfReader.ReadContent(path));
        }

        [Fact]
        public void Build_LongAndWideTables_GoOnOverPagesWithHeadersFootersAndSpreads()
        {
            var path = Path.Combine(_folder, "long.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // SetRepeatHeaders puts the Code, Description and Qty header on each page the 70
                // rows reach.
                var table = section.AddTable().SetWidth(XUnit.FromPercent(100))
                    .AddColumnPercentToTable("Code", 20)
                    .AddColumnPercentToTable("Description", 50)
                    .AddColumnPercentToTable("Qty", 30)
                    .SetRepeatHeaders(true);
                for (var i = 1; i <= 70; i++)
                    table.AddRow().AddCellToRow($"C{i}").AddCellToRow($"Item {i}").AddCellToRow($"{i * 3}");
                // The footer spans all three columns and is written after the last body row.
                table.AddRow().SetRowType(TableRowType.Footer).AddCellToRow("Total", 3);
                section.AddParagraph("After the table");

                // Four columns of 200 points in a table of 800: two pages of two, as many as fit, or narrowed to fit.
                Wide(section.AddTable().SetMultipageSpread(2, 2).SetPageBreak(), "S");
                // SetPageBreak starts the S and A tables on new pages; F has none, so it follows A
                // on A's last page.
                Wide(section.AddTable().SetAutomaticMultipageSpreadMode().SetPageBreak(), "A");
                Wide(section.AddTable(), "F");
            });

            document.Build(path);

            // Each page's text is cut into non-empty lines; with -layout a row's cells stay on one
            // line.
            var pages = PdfReader.ReadPages(path).Select(p => p.Split('\n', StringSplitOptions.RemoveEmptyEntries)).ToArray();
            Assert.Equal(new[] { "Code", "Code" }, pages[..2].Select(p => p[0].Split(' ', StringSplitOptions.RemoveEmptyEntries)[0]));
            // Lines starting with C and a digit are body rows; the header's Code does not match,
            // so only rows are counted, and each must appear once, in order.
            var rows = pages[..2].SelectMany(p => p).Where(l => Regex.IsMatch(l, @"^C\d")).Select(l => l.Split(' ')[0]);
            Assert.Equal(Enumerable.Range(1, 70).Select(i => $"C{i}"), rows);
            // The footer row comes only after the last row, on page two, followed by the
            // paragraph.
            Assert.Equal(new[] { "Total", "After the table" }, pages[1][^2..].Select(l => l.Trim()));
            // Joins a page's lines and collapses runs of spaces, giving its words in reading
            // order.
            string Cells(string[] page) => string.Join(" ", string.Join(" ", page).Split(' ', StringSplitOptions.RemoveEmptyEntries));
            // Pages 3 and 4 hold S's columns two by two; the automatic spread fits two 200-point
            // columns into 572 on pages 5 and 6; F, with no spread, is narrowed and shares page 6
            // with A.
            Assert.Equal(new[] { "S0 S1 S0-0 S1-0 S0-1 S1-1", "S2 S3 S2-0 S3-0 S2-1 S3-1",
                "A0 A1 A0-0 A1-0 A0-1 A1-1", "A2 A3 A2-0 A3-0 A2-1 A3-1 F0 F1 F2 F3 F0-0 F1-0 F2-0 F3-0 F0-1 F1-1 F2-1 F3-1" },
                pages[2..].Select(Cells));
            // Narrowed to 572 / 4 = 143 points a column, F3-1 sits in the last column, which
            // starts at 449 and ends at the margin, 592.
            Assert.InRange(PdfReader.ReadWords(path).Single(w => w.Text == "F3-1").Right, 20 + 3 * 143, 592);
        }

        private static void Wide(TableBuilder table, string name)
        {
            // 800 points is wider than the 572 available, so each table must either spread over
            // pages or be narrowed.
            table.SetWidth(XUnit.FromPoint(800));
            // Four 25 percent columns of 800 points are 200 points each; each header is the
            // table's name and the column number.
            for (var c = 0; c < 4; c++)
                table.AddColumnPercentToTable($"{name}{c}", 25);
            // Two rows whose cells are named by table, column and row, such as S2-1.
            for (var r = 0; r < 2; r++)
                table.AddRow().AddCellToRow($"{name}0-{r}").AddCellToRow($"{name}1-{r}").AddCellToRow($"{name}2-{r}").AddCellToRow($"{name}3-{r}");
        }

        [Fact]
        public void Build_DataBoundTable_HasARowPerItemAndAColumnPerProperty()
        {
            var path = Path.Combine(_folder, "data.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // A second SetDataSource replaces the rows of the first.
                var table = section.AddTable()
                    .SetDataSource(new[] { new Fruit("Fig", 9) })
                    .SetDataSource(new[] { new Fruit("Apple", 1.5), new Fruit("Pear", 2.25) })
                    .AddDataSource(new[] { new Fruit("Plum", 3) });
                // Appended items must share at least one property with the bound columns.
                Assert.Throws<TableDataSourceException>(() => table.AddDataSource(new[] { "no properties in common" }));
            });

            document.Build(path);

            // Split on whitespace so that the column padding of -layout drops out and each line
            // compares as words.
            var lines = PdfReader.ReadPages(path)[0].Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            // The two properties become the columns with their names as the header; Fig is gone,
            // Plum follows the replaced rows, and prices print as 1.5, 2.25 and 3.
            Assert.Equal(new[] { "Name Price", "Apple 1.5", "Pear 2.25", "Plum 3" }, lines.Select(l => string.Join(" ", l)));
        }

        /// <summary>
        /// Its two properties give the data-bound table its two columns.
        /// </summary>
        public record Fruit(string Name, double Price);

        [Fact]
        public void Build_Images_DrawsPngAndJpegFromFilesAndBytesAtTheirSizes()
        {
            var path = Path.Combine(_folder, "images.pdf");
            var png = Path.Combine(_folder, "red.png");
            // A 40 by 20 PNG on disk, for the overload that takes a file path.
            File.WriteAllBytes(png, Png(40, 20));
            var jpeg = Path.Combine(_folder, "blue.jpg");
            // The same JPEG bytes are used both directly and through this file.
            File.WriteAllBytes(jpeg, Convert.FromBase64String(BlueJpeg));
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // OriginalSize keeps the JPEG's pixel size, 24 by 12, as points, at the top left
                // margins: x 20, and y 792 - 20 - 12 = 760 from the bottom.
                section.AddHeaderToBothPages(40).AddImage(Convert.FromBase64String(BlueJpeg), ScalingMode.OriginalSize);
                section.AddImage(png, image => image.SetSize(new XSize(120, 60)).SetAlignment(HorizontalAlignment.Right));
                // UserDefined draws the 16 by 16 PNG at 32 by 32, while pdfimages still lists it
                // as 16x16.
                section.AddImage(Png(16, 16), 32, 32, ScalingMode.UserDefined);
                // Stretch widens the image to the 572-point width; a height of 286 keeps its 2 to
                // 1 ratio.
                section.AddImage(jpeg, ScalingMode.Stretch);
                section.AddTable().AddColumnPercentToTable("", 50).AddColumnPercentToTable("", 50)
                    .AddRow().AddCellToRow("Picture")
                    .AddCell().SetHorizontalAlignment(HorizontalAlignment.Center).AddImage(jpeg, 48, 24);
            });

            document.Build(path);

            // Drawings come in content-stream order, the header's first here, so the indexes below
            // follow that order.
            var drawn = DrawnImages(path);
            Assert.Equal(new double[] { 24, 12, 120, 60, 32, 32, 572, 286, 48, 24 }, drawn.SelectMany(d => d[..2]));
            // The header image sits at the margins; the right-aligned one ends at the right margin,
            // the cell's image stands in the middle of its half of the table.
            Assert.Equal(new double[] { 20, 792 - 20 - 12 }, drawn[0][2..]);
            // Right-aligned: its x plus its 120-point width reaches the right margin at 592.
            Assert.Equal(592, drawn[1][2] + 120, 0.5);
            // The second column starts at 306 and is 286 wide; centring 48 points in it puts x at
            // 306 + 119 = 425.
            Assert.Equal(20 + 286 + (286 - 48) / 2.0, drawn[4][2], 1.0);
            // y is measured from the bottom, so each later image being lower on the page gives a
            // smaller y.
            Assert.True(drawn[1][3] > drawn[2][3] && drawn[2][3] > drawn[3][3] && drawn[3][3] > drawn[4][3]);
            // pdfimages -list: page, number, type, width, height, color, comp, bpc, enc, ...
            var images = PdfReader.ListImages(path).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
            // Column 8 is the encoding: each JPEG is kept as jpeg, the PNGs are stored as plain
            // image data.
            Assert.Equal(new[] { "jpeg", "image", "image", "jpeg", "jpeg" }, images.Select(i => i[8]));
            // Listed sizes are the stored pixels, not the drawn sizes, so every use of the JPEG is
            // 24x12 whatever its scaling.
            Assert.Equal(new[] { "24x12", "40x20", "16x16", "24x12", "24x12" }, images.Select(i => $"{i[3]}x{i[4]}"));
        }

        [Fact]
        public void Build_InlineImages_StandInTheirParagraphLines()
        {
            var path = Path.Combine(_folder, "inline.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // The 20 by 10 image must stand between the words with and inline.
                section.AddParagraph("Text with")
                    .AddInlineImage(Convert.FromBase64String(BlueJpeg), 20, 10).ToParagraph()
                    .AddText("inline image");
                // No size is given, so the 16 by 8 PNG is drawn at its natural size.
                section.AddParagraph("Natural").AddInlineImageToParagraph(Png(16, 8)).AddText("size");
            });

            document.Build(path);

            var words = PdfReader.ReadWords(path).ToDictionary(w => w.Text);
            var drawn = DrawnImages(path);
            Assert.Equal(new double[] { 20, 10, 16, 8 }, drawn.SelectMany(d => d[..2]));
            foreach (var (image, before, after) in new[] { (drawn[0], "with", "inline"), (drawn[1], "Natural", "size") })
            {
                // Between the words, and on their line: its top (from the page's top) within the line.
                Assert.InRange(image[2], words[before].Right, words[after].Left - image[0]);
                // 792 - y - height turns the image's bottom-based y into its top from the page's
                // top; that top may stand up to its height above the word's top but not below the
                // word's bottom.
                Assert.InRange(792 - image[3] - image[1], words[before].Top - image[1], words[before].Bottom);
            }
        }

        [Fact]
        public void Build_Lines_DrawsTheirLengthWidthStrokeAndColour()
        {
            var path = Path.Combine(_folder, "lines.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                // A 300-point, 1.5-wide gray header line; Single draws with an empty dash array.
                section.AddHeaderToBothPages(40).AddLine(300, 1.5f, Stroke.Single, Color.Gray);
                section.AddParagraph("Above");
                // 50 percent of 572 gives 286 points, from 20 to 306.
                section.AddLine(XUnit.FromPercent(50), 3, Stroke.Solid, Color.Blue);
                // Right-aligned and 100 points long, it ends at 592 and starts at 492; Dotted
                // writes the dash array 1 2.
                section.AddLine(line => line.SetLength(100).SetWidth(1).SetStroke(Stroke.Dotted).SetColor(Color.Green)
                    .SetAlignment(HorizontalAlignment.Right));
                // Dashed writes the dash array 6 6; SetMarginTop adds 5 points above this line.
                section.AddLine(200, 2, Stroke.Dashed, Color.Red).SetMarginTop(5);
                // Double draws two strokes of width 1, one point apart, in black since no colour
                // is given.
                section.AddLine(50, 1, Stroke.Double);
                section.AddParagraph("Below");
            });

            document.Build(path);

            // Each line is "r g b RG width w [dashes] 0 d x y m x y l S", y from the page's bottom;
            // the second stroke of a double line keeps the first one's colour, width and dashes.
            var lines = Regex.Matches(PdfReader.ReadContent(path), @"(?:(\S+ \S+ \S+) RG\s+(\S+) w\s+\[([^\]]*)\] 0 d\s+)?(\S+) (\S+) m\s+(\S+) (\S+) l\s+S")
                .Select(m => m.Groups.Values.Skip(1).Select(g => g.Value.Trim()).ToArray()).ToList();
            Assert.Equal(new[] { "0.502 0.502 0.502|1.5||20|320", "0 0 1|3||20|306", "0 1 0|1|1 2|492|592", "1 0 0|2|6 6|20|220",
                    "0 0 0|1||20|70", "|||20|70" },
                lines.Select(l => string.Join("|", l[0], l[1], l[2], l[3], l[5])));
            // Group 4 is the start y; subtracting it from 792 makes it a distance from the top,
            // comparable with word boxes.
            var y = lines.Select(l => 792 - double.Parse(l[4], CultureInfo.InvariantCulture)).ToList();
            var words = PdfReader.ReadWords(path).ToDictionary(w => w.Text);
            // One under another between the paragraphs; the dashed one 5 points lower for its margin.
            Assert.True(y[0] < words["Above"].Top && words["Above"].Bottom < y[1] && y[1] < y[2] && y[4] < y[5] && y[5] < words["Below"].Top);
            // From the dotted line's centre: half its 1-point width, the 5-point margin, then half
            // the dashed line's 2-point width, 6.5 points in all.
            Assert.Equal(y[2] + 0.5 + 5 + 1, y[3], 0.1);
            // The double line's second stroke lies 1 point below its first.
            Assert.Equal(1, y[5] - y[4], 0.01);
        }

        /// <summary>
        /// Width, height, x and y (from the page's bottom) of each image drawing
        /// ("width 0 0 height x y cm /Xn Do") in the PDF's content.
        /// </summary>
        private static List<double[]> DrawnImages(string path) =>
            Regex.Matches(PdfReader.ReadContent(path), @"(\S+) 0 0 (\S+) (\S+) (\S+) cm\s+/X\d+ Do")
                .Select(m => m.Groups.Values.Skip(1).Select(g => double.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray()).ToList();

        /// <summary>
        /// Base64 of the JPEG decoded for the header image, the inline image and blue.jpg.
        /// </summary>
        private const string BlueJpeg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDABALDA4MChAODQ4SERATGCgaGBYWGDEjJR0oOjM9PDkzODdASFxOQERXRTc4UG1RV19iZ2hnPk1xeXBkeFxlZ2P/2wBDARESEhgVGC8aGi9jQjhCY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2P/wAARCAAMABgDASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAb/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFgEBAQEAAAAAAAAAAAAAAAAAAAQG/8QAFBEBAAAAAAAAAAAAAAAAAAAAAP/aAAwDAQACEQMRAD8AjQG8SgAP/9k=";

        /// <summary>
        /// A plain red RGB PNG of the given size (BlueJpeg is a 24 by 12 blue JPEG).
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            // Image data goes through zlib into raw; leaveOpen keeps raw usable after the zlib
            // stream is disposed, which flushes its last block before ToArray.
            var raw = new MemoryStream();
            using (var zlib = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (var y = 0; y < height; y++)
                {
                    // Each scanline starts with filter type 0, no filter, then width pixels of
                    // 255, 0, 0; a 40 by 20 image thus inflates to 20 × 121 = 2420 bytes.
                    zlib.WriteByte(0);
                    for (var x = 0; x < width; x++)
                        zlib.Write(new byte[] { 255, 0, 0 });
                }

            var png = new MemoryStream();
            // The fixed 8-byte PNG signature.
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            // IHDR holds width and height, then bit depth 8, colour type 2 (RGB), and compression,
            // filter and interlace methods of 0.
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            // IEND has no data, so its CRC covers only its type.
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        /// <summary>
        /// Writes one PNG chunk: the data length, then the type and data, then the CRC of the type
        /// and data only.
        /// </summary>
        private static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            // The cast keeps the same 32 bits so that BigEndian can write the CRC.
            png.Write(BigEndian((int)Crc32(typed)));
        }

        /// <summary>
        /// The reflected CRC-32 with polynomial 0xEDB88320, starting from all ones and inverted at
        /// the end, as PNG chunks require.
        /// </summary>
        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>
        /// PNG integers are most significant byte first; reversing BitConverter's bytes gives that
        /// order on a little-endian machine.
        /// </summary>
        private static byte[] BigEndian(int value) => BitConverter.GetBytes(value).Reverse().ToArray();
    }
}
