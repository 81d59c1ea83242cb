using System;
using System.Globalization;

namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// Represents a pair of x- and y-coordinates that defines a point in a two-dimensional plane.  
    /// </summary>
    [Serializable]
    internal readonly struct XPoint : IFormattable
    {
        /// <summary>
        /// Represents a <see cref="XPoint"/> that has <see cref="X"/> and <see cref="Y"/> values set to zero.
        /// </summary>
        public static readonly XPoint Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="XPoint"/> structure with the specified coordinates.
        /// </summary>
        /// <param name="x">The horizontal position of the point.</param>
        /// <param name="y">The vertical position of the point.</param>
        public XPoint(XUnit x, XUnit y)
        {
            // Coordinates keep their own units. Offset, + and * have no XUnit operators, so they
            // work through the implicit float conversion and always return points: (1in,
            // 0).Offset(0, 0) gives (72pt, 0pt).
            X = x;
            Y = y;
        }

        /// <summary>
        /// Tests whether two 
        /// <see cref="XPoint"/> structures 
        ///  have equal location. 
        /// </summary>
        public static bool operator ==(XPoint point1, XPoint point2) => point1.X == point2.X && point1.Y == point2.Y;

        /// <summary>
        /// Tests whether two 
        /// <see cref="XPoint"/> structures
        /// differ in location.
        /// </summary>
        public static bool operator !=(XPoint point1, XPoint point2) => !(point1 == point2);

        /// <summary>
        /// Indicates whether two points have the same location.
        /// </summary>
        public static bool Equals(XPoint point1, XPoint point2)
        {
            // XUnit equality compares unit as well as number, so (1in, 0) and (72pt, 0) are not
            // equal even though they mark the same location.
            if (point1.X.Equals(point2.X))
                return point1.Y.Equals(point2.Y);

            return false;
        }

        /// <summary>
        /// Specifies whether this <see cref="XPoint"/> structure 
        /// contains the same location as the specified <b>Object</b>.
        /// </summary>
        public override bool Equals(object o)
        {
            // Boxed values of any other type, and null, are never equal.
            if (!(o is XPoint))
            {
                return false;
            }
            XPoint point = (XPoint)o;
            return Equals(this, point);
        }

        /// <summary>
        /// Specifies whether this <see cref="XPoint"/> structure 
        /// contains the same location as the specified <b>Object</b>.
        /// </summary>
        public bool Equals(XPoint value) => Equals(this, value);

        /// <summary>
        /// Returns a hash code for this <see cref="XPoint"/> structure.
        /// </summary>
        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();

        /// <summary>
        /// Creates a CultureInfo-dependent string representation of this XPoint structure.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
                format = "G";
             
            if (formatProvider == null)
                formatProvider = CultureInfo.CurrentCulture;
            
            return "(" + X.ToString(format, formatProvider) + "; " + Y.ToString(format, formatProvider) + ")";
        }

        /// <summary>
        /// The absolute X value.
        /// </summary>
        public XUnit X { get; }

        /// <summary>
        /// The absolute Y value.
        /// </summary>
        public XUnit Y { get; }

        /// <summary>
        /// Offsets the point to the specified amount, e.g. a page border size.
        /// </summary>
        public XPoint Offset(XUnit offsetX, XUnit offsetY) => new XPoint(X + offsetX, Y + offsetY);

        /// <summary>
        /// Translates an XPoint by a given XSize.
        /// </summary>
        public static XPoint operator +(XPoint point, XSize size) =>
            new XPoint(point.X + size.Width, point.Y + size.Height);

        /// <summary>
        /// Translates an XPoint by the negative of a given XSize.
        /// </summary>
        public static XPoint operator -(XPoint point, XSize size) =>
            new XPoint(point.X - size.Width, point.Y - size.Height);

        /// <summary>
        /// Multiples a point with a factor.
        /// </summary>
        public static XPoint operator *(XPoint point, XUnit value) => new XPoint(point.X * value, point.Y * value);

        /// <summary>
        /// Multiples a value with a point.
        /// </summary>
        public static XPoint operator *(XUnit value, XPoint point) => new XPoint(value * point.X, value * point.Y);

        /// <summary>
        /// Divides the specified point by the given divisor.
        /// </summary>
        [Obsolete("Avoid using this operator.")]
        public static XPoint operator /(XPoint point, XUnit value)
        {
            if (value == 0)
                throw new DivideByZeroException("Divisor is zero.");

            // Like the other operators, this works in points through the float conversion.
            return new XPoint(point.X / value, point.Y / value);
        }
    }
}
