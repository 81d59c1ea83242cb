using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Style values of a table or a cell; a null value is not set.
    /// </summary>
    internal class Style : IStyle
    {
        public FontBuilder Font { get; set; }
        public Color? BackColor { get; set; }
        public Border? Border { get; set; }
        public Box Margin { get; set; }
        public Box Padding { get; set; }
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        public VerticalAlignment? VerticalAlignment { get; set; }
    }
}
