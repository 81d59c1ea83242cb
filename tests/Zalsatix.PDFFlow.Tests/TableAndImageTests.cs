using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Tests
{
    public class TableAndImageTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("pdfflow-").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void Build_TableLongerThanAPage_SplitsItsRowsOverPages()
        {
            var path = Path.Combine(_folder, "table.pdf");
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                var table = section.AddTable().SetWidth(XUnit.FromPercent(100))
                    .AddColumnPercentToTable("Code", 20)
                    .AddColumnPercentToTable("Description", 50)
                    .AddColumnPercentToTable("Qty", 30);
                for (var i = 1; i <= 70; i++)
                    table.AddRow().AddCellToRow($"C{i}").AddCellToRow($"Item {i}").AddCellToRow($"{i * 3}");
                // The empty cell spans two columns, so the total stands under Qty.
                table.AddRow().AddCellToRow("", 2).AddCellToRow("Total");
                section.AddParagraph("After the table");
            });

            document.Build(path);

            var pages = PdfReader.ReadPages(path);
            Assert.Equal(2, pages.Length);
            var rows = pages.SelectMany(p => p.Split('\n')).Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^C\d")).ToList();
            Assert.Equal(Enumerable.Range(1, 70).Select(i => $"C{i}"), rows.Select(r => r.Split(' ')[0]));
            Assert.Contains("Code", pages[0].Split('\n').First(l => l.Contains("Qty")));
            var lines = pages[1].Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "Total", "After the table" }, lines[^2..].Select(l => l.Trim()));
        }

        [Fact]
        public void Build_ImagesFromFileAndBytes_DrawsThemAtTheirSizes()
        {
            var path = Path.Combine(_folder, "images.pdf");
            var file = Path.Combine(_folder, "red.png");
            File.WriteAllBytes(file, Png(40, 20));
            var document = DocumentBuilder.New();
            document.AddSection(section =>
            {
                section.AddImage(file, image => image.SetSize(new XSize(120, 60)));
                section.AddImage(Png(16, 16), 32, 32, Models.Enumerations.ScalingMode.UserDefined);
            });

            document.Build(path);

            // pdfimages lists page, number, type, width and height in pixels, ... and x/y ppi.
            var images = PdfReader.ListImages(path).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
            Assert.Equal(2, images.Count);
            Assert.Equal(new[] { "40", "20" }, images[0][3..5]);
            Assert.Equal(new[] { "16", "16" }, images[1][3..5]);
            // Drawn at 120 x 60 and 32 x 32 points, so both come out at 24 and 36 pixels an inch.
            Assert.Equal("24", images[0][12]);
            Assert.Equal("36", images[1][12]);
        }

        /// <summary>
        /// A plain red RGB PNG of the given size.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            var raw = new MemoryStream();
            using (var zlib = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (var y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    for (var x = 0; x < width; x++)
                        zlib.Write(new byte[] { 255, 0, 0 });
                }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            png.Write(BigEndian((int)Crc32(typed)));
        }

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

        private static byte[] BigEndian(int value) => BitConverter.GetBytes(value).Reverse().ToArray();
    }
}
