/*
 * Builds a horizontal line from a LineFormatting: margins, alignment, page break, keep-with-next,
 * border and back colour go to the base item, while width, length, stroke and colour stay on the
 * line.
 */
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// A horizontal line of a given length (points or percent of the work area width), width,
    /// stroke and colour.
    /// </summary>
    internal sealed class Line : ContentItem
    {
        internal Line(LineFormatting formatting)
            : base(formatting.Margins, formatting.HorizontalAlignment.GetValueOrDefault(), formatting.PageBreak,
                formatting.KeepWithNext, formatting.Border, formatting.BackColor.GetValueOrDefault())
        {
            // The formatting gives a line no paddings, so an empty box is set here.
            Paddings = Box.Empty;
            Width = formatting.Width;
            Length = formatting.Length;
            // An unset stroke becomes solid and an unset colour becomes black.
            Stroke = formatting.Stroke.GetValueOrDefault(Stroke.Solid);
            Color = formatting.Color.GetValueOrDefault(Color.Black);
        }

        public XUnit Width { get; }
        public XUnit Length { get; }
        public Stroke Stroke { get; }
        public Color Color { get; }

        public override void Validate([CallerMemberName] string contextMessage = "")
        {
            // Only the two sizes are checked here, and neither may be negative.
            Precondition.NotNegative(Width, "Line.Width");
            Precondition.NotNegative(Length, "Line.Length");
        }
    }
}
