using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;

namespace Zalsatix.PDFFlow.Formatting
{
    /// <summary>
    /// Accumulates stack flow formatting
    /// </summary>
    internal sealed class StackFlowFormatting
    {
        /// <summary>
        /// <see cref="StackFlow.Width"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowWidth))]
        public XUnit Width { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="StackFlow.Height"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowHeight))]
        public XUnit Height { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IStackFlow.Orientation"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowOrientation))]
        public StackFlowOrientation? Orientation { get; set; }
        /// <summary>
        /// <see cref="IStackFlow.SpacingLeft"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowSpacingLeft))]
        public XUnit SpacingLeft { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IStackFlow.SpacingRight"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowSpacingRight))]
        public XUnit SpacingRight { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IStackFlow.SpacingTop"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowSpacingTop))]
        public XUnit SpacingTop { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IStackFlow.SpacingBottom"/>
        /// </summary>
        [NameOfStyleProperty(nameof(IStackFlow.StackFlowSpacingBottom))]
        public XUnit SpacingBottom { get; set; } = XUnit.Null;
        /// <summary>
        /// <see cref="IStackFlow.Spacing"/>
        /// </summary>
        public Box Spacing
        {
            // A new Box on every read, made from the four spacing values, which start as
            // XUnit.Null.
            get { return new Box(SpacingLeft, SpacingTop, SpacingRight, SpacingBottom); }
        }
        /// <summary>
        /// <see cref="StackFlow.BackColor"/>
        /// </summary>
        public Color? BackColor { get; set; }
        /// <summary>
        /// <see cref="StackFlow.HorizontalAlignment"/>
        /// </summary>
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        /// <summary>
        /// <see cref="StackFlow.MarginLeft"/>
        /// </summary>
        public XUnit MarginLeft { get; set; }
        /// <summary>
        /// <see cref="StackFlow.MarginTop"/>
        /// </summary>
        public XUnit MarginTop { get; set; }
        /// <summary>
        /// <see cref="StackFlow.MarginRight"/>
        /// </summary>
        public XUnit MarginRight { get; set; }
        /// <summary>
        /// <see cref="StackFlow.MarginBottom"/>
        /// </summary>
        public XUnit MarginBottom { get; set; }
        /// <summary>
        /// <see cref="StackFlow.Margins"/>
        /// </summary>
        public Box Margins
        {
            // The margins have no initialiser and start as default(XUnit), not XUnit.Null as the
            // spacing values do.
            get { return new Box(MarginLeft, MarginTop, MarginRight, MarginBottom); }
        }
        /// <summary>
        /// <see cref="StackFlow.BorderLeft"/>
        /// </summary>
        public BorderSide BorderLeft { get; set; }
        /// <summary>
        /// <see cref="StackFlow.BorderTop"/>
        /// </summary>
        public BorderSide BorderTop { get; set; }
        /// <summary>
        /// <see cref="StackFlow.BorderRight"/>
        /// </summary>
        public BorderSide BorderRight { get; set; }
        /// <summary>
        /// <see cref="StackFlow.BorderBottom"/>
        /// </summary>
        public BorderSide BorderBottom { get; set; }
        /// <summary>
        /// <see cref="StackFlow.Border"/>
        /// </summary>
        public Border Border
        {
            // The Border is rebuilt from the four sides on every read; the sides start as
            // default(BorderSide).
            get { return new Border(BorderLeft, BorderTop, BorderRight, BorderBottom, true); }
        }
        /// <summary>
        /// <see cref="StackFlow.PageBreak"/>
        /// </summary>
        public PageBreak PageBreak { get; set; }
        /// <summary>
        /// <see cref="StackFlow.KeepWithNext"/>
        /// </summary>
        public bool KeepWithNext { get; set; }

        /// <summary>
        /// Returns true if any of the properties are specified
        /// </summary>
        /// <returns></returns>
        public bool IsSetup()
        {
            // Only orientation, spacing, back colour and alignment count. Width, height, margins,
            // borders, PageBreak and KeepWithNext set on their own leave this false.
            return Orientation.HasValue ||
                SpacingLeft.HasValue() ||
                SpacingTop.HasValue() ||
                SpacingRight.HasValue() ||
                SpacingBottom.HasValue() ||
                BackColor.HasValue ||
                HorizontalAlignment.HasValue;
        }
    }
}
