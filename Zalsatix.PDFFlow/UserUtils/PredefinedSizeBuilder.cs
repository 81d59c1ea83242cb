/*
 * Maps a paper size to its width and height in points. The ISO A, B and C series are written in
 * whole millimetres and converted by Millimeters, while the inch-based sizes are written directly
 * in points. Any enum value without a case throws InvalidSizeException, which names the argument.
 */
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.UserUtils
{
    /// <summary>
    /// Gives the size of a standard paper in points, in portrait orientation (Ledger is wider
    /// than it is high by definition).
    /// </summary>
    public static class PredefinedSizeBuilder
    {
        public static XSize ToSize(PaperSize paperSize)
        {
            switch (paperSize)
            {
                // Width comes first. Each size is the next larger one halved along its long side:
                // A4 at 210 × 297 is A3 at 297 × 420 folded. With a point being 1/72 inch, A4
                // comes to about 595.3 × 841.9.
                case PaperSize.A0: return Millimeters(841, 1189);
                case PaperSize.A1: return Millimeters(594, 841);
                case PaperSize.A2: return Millimeters(420, 594);
                case PaperSize.A3: return Millimeters(297, 420);
                case PaperSize.A4: return Millimeters(210, 297);
                case PaperSize.A5: return Millimeters(148, 210);
                case PaperSize.B0: return Millimeters(1000, 1414);
                case PaperSize.B1: return Millimeters(707, 1000);
                case PaperSize.B2: return Millimeters(500, 707);
                case PaperSize.B3: return Millimeters(353, 500);
                case PaperSize.B4: return Millimeters(250, 353);
                case PaperSize.B5: return Millimeters(176, 250);
                case PaperSize.B6: return Millimeters(125, 176);
                case PaperSize.C0: return Millimeters(917, 1297);
                case PaperSize.C1: return Millimeters(648, 917);
                case PaperSize.C2: return Millimeters(458, 648);
                case PaperSize.C3: return Millimeters(324, 458);
                case PaperSize.C4: return Millimeters(229, 324);
                case PaperSize.C5: return Millimeters(162, 229);
                case PaperSize.C6: return Millimeters(114, 162);
                // Already in points at 72 per inch, so 396 × 612 is 5.5 × 8.5 inches and Letter's
                // 612 × 792 is 8.5 × 11.
                case PaperSize.HalfLetter: return new XSize(396, 612);
                case PaperSize.Letter: return new XSize(612, 792);
                case PaperSize.Legal: return new XSize(612, 1008);
                case PaperSize.JuniorLegal: return new XSize(360, 576);
                // The only landscape entry: 1224 × 792 is 17 × 11 inches.
                case PaperSize.Ledger: return new XSize(1224, 792);
                default:
                    throw new InvalidSizeException(nameof(paperSize), $"The paper size {paperSize} has no dimensions.");
            }
        }

        /// <summary>
        /// Both sides pass through the same conversion and only the Point value is kept, so these
        /// sizes share units with the sizes given directly in points.
        /// </summary>
        private static XSize Millimeters(float width, float height) =>
            new XSize(XUnit.FromMillimeter(width).Point, XUnit.FromMillimeter(height).Point);
    }
}
