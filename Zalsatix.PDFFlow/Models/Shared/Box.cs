/*
 * Box holds four XUnit edge values, such as margins or padding. Horizontal and Vertical add
 * opposite sides, using each side's GetValueOrDefault.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    public readonly struct Box
    {
        public Box(Box box)
        {
            Top = box.Top;
            Right = box.Right;
            Left = box.Left;
            Bottom = box.Bottom;
        }

        public Box(XUnit all) : this(all, all)
        {
        }

        /// <summary>
        /// The two-value form maps vertical to top and bottom and horizontal to left and right, so
        /// Box(5, 10) gives top 5, bottom 5, left 10 and right 10.
        /// </summary>
        public Box(XUnit vertical, XUnit horizontal) : this(horizontal, vertical, horizontal, vertical)
        {
        }

        public Box(XUnit left, XUnit top, XUnit right, XUnit bottom)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }

        internal static Box Empty => new Box(0);
        /// <summary>
        /// Null fills every side with NaN, while Empty uses zero.
        /// </summary>
        internal static Box Null => new Box(float.NaN);

        public XUnit Top { get; }

        public XUnit Right { get; }

        public XUnit Bottom { get; }

        public XUnit Left { get; }

        public float Horizontal => Left.GetValueOrDefault() + Right.GetValueOrDefault();

        public float Vertical => Top.GetValueOrDefault() + Bottom.GetValueOrDefault();
    }
}
