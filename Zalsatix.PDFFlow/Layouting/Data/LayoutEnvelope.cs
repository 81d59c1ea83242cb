/*
 * Describes a positioned rectangle plus surrounding margins, and derives its edges and outer size.
 * Layouters build changed copies with the From and Offset methods. They then read GetRectangle or
 * ToEnvelope when drawing or checking fit.
 */
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// A layout rectangle with margins around it. The From and Offset methods return a new
    /// envelope that keeps the margins; only the margins can be changed in place.
    /// </summary>
    internal class LayoutEnvelope
    {
        /// <summary>
        /// When no margins are given, the envelope gets Box.Empty.
        /// </summary>
        public LayoutEnvelope(float left, float top, float width, float height)
            : this(left, top, width, height, Box.Empty)
        {
        }

        public LayoutEnvelope(float left, float top, float width, float height, Box margins)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            Margins = margins;
        }

        public float Left { get; }
        public float Top { get; }
        public float Width { get; }
        public float Height { get; }
        /// <summary>
        /// Box is a struct, so setting Margins stores a copy and never touches another envelope's
        /// margins.
        /// </summary>
        public Box Margins { get; set; }

        /// <summary>
        /// With top-left page coordinates, Bottom lies below Top: Top 20 and Height 30 give 50.
        /// </summary>
        public float Right => Left + Width;
        public float Bottom => Top + Height;
        public float FullWidth => Width + Margins.Horizontal;
        public float FullHeight => Height + Margins.Vertical;

        public LayoutEnvelope FromLeft(float left) => new LayoutEnvelope(left, Top, Width, Height, Margins);
        public LayoutEnvelope FromTop(float top) => new LayoutEnvelope(Left, top, Width, Height, Margins);
        public LayoutEnvelope FromWidth(float width) => new LayoutEnvelope(Left, Top, width, Height, Margins);
        public LayoutEnvelope FromHeight(float height) => new LayoutEnvelope(Left, Top, Width, height, Margins);
        public LayoutEnvelope FromMargins(Box margins) => new LayoutEnvelope(Left, Top, Width, Height, margins);

        public LayoutEnvelope FromLeftMargin(float left) =>
            new LayoutEnvelope(Left, Top, Width, Height, new Box(left, Margins.Top, Margins.Right, Margins.Bottom));

        /// <summary>
        /// Moves the rectangle and keeps its size and margins: Left 10 and Top 20 offset by (5, -3)
        /// give 15 and 17.
        /// </summary>
        public LayoutEnvelope Offset(float x, float y) => new LayoutEnvelope(Left + x, Top + y, Width, Height, Margins);
        public LayoutEnvelope Offset(float x) => Offset(x, 0);

        public LayoutEnvelope Clone() => new LayoutEnvelope(Left, Top, Width, Height, Margins);

        /// <summary>
        /// The rectangle itself, or with withMargins the outer rectangle that includes the margins.
        /// </summary>
        public Envelope GetRectangle(bool withMargins) =>
            withMargins
                ? new Envelope(Left - Margins.Left.GetValueOrDefault(), Top - Margins.Top.GetValueOrDefault(), FullWidth, FullHeight)
                : new Envelope(Left, Top, Width, Height);

        /// <summary>
        /// Margins are left out here. With margins, Left 50 and a left margin of 10 would start the
        /// rectangle at 40, and a null side counts as 0.
        /// </summary>
        public Envelope ToEnvelope() => GetRectangle(false);

        /// <summary>
        /// Compares the inner rectangle only; the margins play no part.
        /// </summary>
        public bool Contains(Envelope envelope) => ToEnvelope().Contains(envelope);
    }
}
