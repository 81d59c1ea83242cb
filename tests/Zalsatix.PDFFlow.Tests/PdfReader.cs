using System.Diagnostics;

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
