using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Zalsatix.PDFFlow.Tests
{
    /// <summary>
    /// Reads a PDF back with poppler's tools; the pages of pdftotext's text are split at form feeds.
    /// </summary>
    internal static class PdfReader
    {
        public static string[] ReadPages(string pdfPath) => Run("pdftotext", $"-layout \"{pdfPath}\" -").TrimEnd('\f').Split('\f');

        /// <summary>
        /// The lines of poppler's pdfimages -list, one per image, without its two heading lines.
        /// </summary>
        public static string[] ListImages(string pdfPath) =>
            Run("pdfimages", $"-list \"{pdfPath}\"").Split('\n', System.StringSplitOptions.RemoveEmptyEntries)[2..];

        /// <summary>
        /// The words of pdftotext -bbox, each with its page (from 1) and its box in points from the
        /// page's top left corner.
        /// </summary>
        public static List<(int Page, string Text, double Left, double Top, double Right, double Bottom)> ReadWords(string pdfPath)
        {
            var words = new List<(int, string, double, double, double, double)>();
            var page = 0;
            double Number(Match m, int group) => double.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture);
            foreach (Match m in Regex.Matches(Run("pdftotext", $"-bbox \"{pdfPath}\" -"),
                         "<page |<word xMin=\"([^\"]+)\" yMin=\"([^\"]+)\" xMax=\"([^\"]+)\" yMax=\"([^\"]+)\">([^<]*)</word>"))
            {
                if (m.Value == "<page ")
                    page++;
                else
                    words.Add((page, WebUtility.HtmlDecode(m.Groups[5].Value), Number(m, 1), Number(m, 2), Number(m, 3), Number(m, 4)));
            }
            return words;
        }

        /// <summary>
        /// The PDF's content streams (not its images), inflated and joined in the order they stand
        /// in the file, so that the drawing operators can be read.
        /// </summary>
        public static string ReadContent(string pdfPath)
        {
            var pdf = File.ReadAllBytes(pdfPath);
            var text = Encoding.Latin1.GetString(pdf);
            var content = new StringBuilder();
            foreach (Match m in Regex.Matches(text, @"<<((?:(?!endobj).)*?)>>\s*stream\r?\n", RegexOptions.Singleline))
            {
                if (m.Groups[1].Value.Contains("/Image") || !m.Groups[1].Value.Contains("/FlateDecode"))
                    continue;
                var start = m.Index + m.Length;
                var end = text.IndexOf("endstream", start, StringComparison.Ordinal);
                using var zlib = new ZLibStream(new MemoryStream(pdf, start, end - start), CompressionMode.Decompress);
                content.Append(new StreamReader(zlib, Encoding.Latin1).ReadToEnd());
            }
            return content.ToString();
        }

        private static string Run(string tool, string arguments)
        {
            var start = new ProcessStartInfo(tool, arguments)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using var process = Process.Start(start)!;
            var text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return text;
        }
    }
}
