/*
 * Envelope is an immutable rectangle given by left, top, width and height. Its containment and
 * intersection tests allow a 0.03 tolerance so rounding error does not split results.
 * GetHaruOffset flips the top coordinate for a bottom-up page origin.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    internal readonly struct Envelope
    {
        /// <summary>
        /// The tolerance used by every Contains and Intersects test.
        /// </summary>
        private const float Epsilon = 0.03f;

        /// <summary>
        /// Null and Empty are both all-zero rectangles.
        /// </summary>
        public static readonly Envelope Null = new Envelope(0, 0, 0, 0);
        internal static Envelope Empty = new Envelope(0, 0, 0, 0);

        public Envelope(XUnit left, XUnit top, XUnit width, XUnit height, bool isAutomaticRemakeEnabled = false)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            IsAutomaticRemakeEnabled = isAutomaticRemakeEnabled;
        }

        public Envelope(Envelope rect, bool isAutomaticRemakeEnabled = false) : this(rect.Left, rect.Top, rect.Width,
            rect.Height, isAutomaticRemakeEnabled)
        {
        }

        public bool IsAutomaticRemakeEnabled { get; }

        public XUnit Left { get; }
        public XUnit Top { get; }
        public XUnit Height { get; }
        public XUnit Width { get; }

        public XUnit Bottom => Top + Height;
        public XUnit Right => Left + Width;

        public bool HasValue()
        {
            return !IsNull();
        }

        public bool IsNull()
        {
            return Left == 0 && Top == 0 && Height == 0 && Bottom == 0;
        }

        public static bool operator ==(Envelope value1, Envelope value2) =>
            value1.Left == value2.Left && value1.Top == value2.Top && value1.Width == value2.Width &&
            value1.Height == value2.Height;

        public static bool operator !=(Envelope value1, Envelope value2) => !(value1 == value2);

        public Envelope Offset(float x, float y) =>
            new Envelope(Left + x, Top + y, Width, Height);

        /// <summary>
        /// The box is widened by Epsilon on every side, and the right and bottom limits are
        /// exclusive.
        /// </summary>
        public bool Contains(int x, int y) =>
            Left - Epsilon <= x && x < Left + Width + Epsilon && Top - Epsilon <= y && y < Top + Height + Epsilon;

        /// <summary>
        /// The inner rectangle must start no more than Epsilon before this one, end no more than
        /// Epsilon past it, and have non-negative right and bottom edges.
        /// </summary>
        public bool Contains(Envelope rect)
        {
            XUnit right = rect.Left + rect.Width;
            XUnit bottom = rect.Top + rect.Height;
            return rect.Left >= Left - Epsilon && rect.Top >= Top - Epsilon && right >= 0.0f && bottom >= 0.0f &&
                   right - Epsilon <= Left + Width && bottom - Epsilon <= Top + Height;
        }

        public bool Contains(XPoint point, XSize size) =>
            point.X >= Left - Epsilon && point.X + size.Width - Epsilon <= Left + Width &&
            point.Y >= Top - Epsilon && point.Y + size.Height - Epsilon <= Top + Height;

        /// <summary>
        /// The overlap must exceed Epsilon on both axes, so rectangles that only touch, or overlap
        /// by under 0.03, do not count as intersecting.
        /// </summary>
        public bool Intersects(Envelope rect)
        {
            return Left + Epsilon < rect.Left + rect.Width && Left + Width > rect.Left + Epsilon &&
                   Top + Epsilon < rect.Top + rect.Height && Top + Height > rect.Top + Epsilon;
        }

        public Envelope FromLeft(XUnit left) => new Envelope(left, Top, Width, Height);

        public Envelope FromTop(XUnit top) => new Envelope(Left, top, Width, Height);

        public Envelope FromWidth(XUnit width) => new Envelope(Left, Top, width, Height);

        public Envelope FromHeight(XUnit height) => new Envelope(Left, Top, Width, height);

        public static Envelope Create(XPoint point, XSize size) => new Envelope(point.X, point.Y, size.Width, size.Height);

        /// <summary>
        /// Equality, like the operator, compares position and size only and ignores
        /// IsAutomaticRemakeEnabled.
        /// </summary>
        public override bool Equals(object obj) => obj is Envelope rect && this == rect;

        /// <summary>
        /// Uses only the derived bottom and right edges, so unequal rectangles can share a hash.
        /// </summary>
        public override int GetHashCode() => Bottom.GetHashCode() ^ Right.GetHashCode();
    }

    internal static class EnvelopeHaruExtensions
    {
        /// <summary>
        /// Turns a top measured from the page top into a bottom measured from the page bottom: a
        /// page height of 842, top 100 and height 50 give 692.
        /// </summary>
        public static Envelope GetHaruOffset(this Envelope env, float pageHeight) =>
            new Envelope(env.Left, pageHeight - env.Top - env.Height, env.Width, env.Height);
    }
}
