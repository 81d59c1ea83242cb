using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Formatting
{
    /// <summary>
    /// Accumulates formatting for the line element
    /// </summary>
    internal sealed class LineFormatting
    {
        /// <summary>
        /// <see cref="ILine.Stroke"/>
        /// </summary>
        [NameOfStyleProperty(nameof(ILine.LineStroke))]
        public Stroke? Stroke { get; set; }
        /// <summary>
        /// <see cref="ILine.Color"/>
        /// </summary>
        [NameOfStyleProperty(nameof(ILine.LineColor))]
        public Color? Color { get; set; }
        /// <summary>
        /// <see cref="ILine.Width"/>
        /// </summary>
        [NameOfStyleProperty(nameof(ILine.LineWidth))]
        public XUnit Width { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="ILine.Length"/>
        /// </summary>
        [NameOfStyleProperty(nameof(ILine.LineLength))]
        public XUnit Length { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IBackColored.BackColor"/>
        /// </summary>
        public Color? BackColor { get; set; }
        /// <summary>
        /// <see cref="IHorizontallyAligned.HorizontalAlignment"/>
        /// </summary>
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        /// <summary>
        /// <see cref="IMargined.Margins"/>
        /// </summary>
        public Box Margins
        {
            // A new Box on every read, made from the four margins, each of which starts as
            // XUnit.Null.
            get { return new Box(MarginLeft, MarginTop, MarginRight, MarginBottom); }
        }
        /// <summary>
        /// <see cref="IMargined.MarginLeft"/>
        /// </summary>
        public XUnit MarginLeft { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IMargined.MarginTop"/>
        /// </summary>
        public XUnit MarginTop { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IMargined.MarginRight"/>
        /// </summary>
        public XUnit MarginRight { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IMargined.MarginBottom"/>
        /// </summary>
        public XUnit MarginBottom { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IBordered.BorderLeft"/>
        /// </summary>
        public BorderSide BorderLeft { get; set; }
        /// <summary>
        /// <see cref="IBordered.BorderTop"/>
        /// </summary>
        public BorderSide BorderTop { get; set; }
        /// <summary>
        /// <see cref="IBordered.BorderRight"/>
        /// </summary>
        public BorderSide BorderRight { get; set; }
        /// <summary>
        /// <see cref="IBordered.BorderBottom"/>
        /// </summary>
        public BorderSide BorderBottom { get; set; }
        /// <summary>
        /// <see cref="IBordered.Border"/>
        /// </summary>
        public Border Border
        {
            // The border sides here have no initialiser, so they start as default(BorderSide)
            // rather than the explicit None side used by the other holders.
            get { return new Border(BorderLeft, BorderTop, BorderRight, BorderBottom, true); }
        }
        /// <summary>
        /// <see cref="ILine.PageBreak"/>
        /// </summary>
        public PageBreak PageBreak { get; set; }
        /// <summary>
        /// <see cref="ILine.KeepWithNext"/>
        /// </summary>
        public bool KeepWithNext { get; set; }
        /// <summary>
        /// Returns true if there's any non-null value to apply.
        /// </summary>
        /// <returns></returns>
        public bool IsSetup()
        {
            // PageBreak and KeepWithNext are left out, so a line that sets only those reports as
            // not set up. Borders count only when a width is set, not when only a stroke or colour
            // is set.
            return Width.HasValue() ||
                Stroke.HasValue ||
                Color.HasValue ||
                Length.HasValue() ||
                BackColor.HasValue ||
                HorizontalAlignment.HasValue ||
                MarginLeft.HasValue() ||
                MarginTop.HasValue() ||
                MarginRight.HasValue() ||
                MarginBottom.HasValue() ||
                BorderLeft.Width.HasValue ||
                BorderTop.Width.HasValue ||
                BorderRight.Width.HasValue ||
                BorderBottom.Width.HasValue;
        }
    }
}
