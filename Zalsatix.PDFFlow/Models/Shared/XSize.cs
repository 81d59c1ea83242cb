using System;

namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// Represents an ordered pair of floating-point x- and y-coordinates that defines a size. 
    /// </summary>
    public readonly struct XSize : IFormattable
    {
        /// <summary>
        /// Initializes a new instance of XSize.
        /// </summary>
        public XSize(float width, float height)
        {
            // Comparisons with NaN are false, so NaN passes this check. FromWidth and FromHeight
            // rely on that to leave the other dimension unset.
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and/or height cannot be negative.");

            // The floats become XUnit values in points through the implicit conversion.
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Returns an empty size.
        /// </summary>
        public static XSize Empty => CreateEmptySize();

        /// <summary>
        /// Returns <c>true</c> if this size is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A size is empty when both dimensions are unset. A size with only one dimension
                // set is not empty.
                return Width.IsNull() && Height.IsNull() || (float)Width < 0;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the size has a specific (not empty) value.
        /// </summary>
        public bool HasValue() => !IsEmpty;

        /// <summary>
        /// Returns <c>true</c> if the size is empty.
        /// XSize provides the alias IsEmpty because it behaves semantically like a nullable type. 
        /// However, XSize is not a nullable type and IsNull is just an alias for IsEmpty.
        /// </summary>
        public bool IsNull() => IsEmpty;

        /// <summary>
        /// Converts a number into a XSize that has this number as width.
        /// </summary>
        public static XSize FromWidth(float width) => new XSize(width, float.NaN);

        /// <summary>
        /// Converts a number into a XSize that has this number as height.
        /// </summary>
        public static XSize FromHeight(float height) => new XSize(float.NaN, height);

        /// <summary>
        /// Width of the XSize.
        /// Will return float.NaN for empty size instances.
        /// </summary>
        public XUnit Width { get; }

        /// <summary>
        /// Height of the XSize.
        /// Will return float.NaN for empty size instances.
        /// </summary>
        public XUnit Height { get; }

        /// <summary>
        /// XUnit equality treats two unset values as equal, so two empty sizes are equal here too.
        /// </summary>
        public static bool operator ==(XSize size1, XSize size2) => size1.Width == size2.Width && size1.Height == size2.Height;

        public static bool operator !=(XSize size1, XSize size2) => !(size1 == size2);

        /// <summary>
        /// Compares two XSize instances.
        /// </summary>
        public static bool Equals(XSize size1, XSize size2)
        {
            // Any two empty sizes are equal, whatever the rest holds.
            if (size1.IsEmpty)
                return size2.IsEmpty;

            if (size1.Width.Equals(size2.Width))
                return size1.Height.Equals(size2.Height);

            return false;
        }
        /// <summary>
        /// Compares this instance with another object.
        /// </summary>
        public override bool Equals(object o)
        {
            if (!(o is XSize))
            {
                return false;
            }
            return Equals(this, (XSize)o);
        }

        /// <summary>
        /// Compares this instance with another XSize instance.
        /// </summary>
        public bool Equals(XSize value) => Equals(this, value);

        /// <summary>
        /// Returns a hash code of this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Every empty size hashes to 0 because Equals treats all empty sizes as equal.
            if (IsEmpty)
                return 0;

            return Width.GetHashCode() ^ Height.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation for debugging purposes only. The common language runtime calls this method. 
        /// This string is not culture-aware and is subject to change without notice. In your code, do not call XSize.Tostring() 
        /// to retrieve a string representation of this instance, because your assumptions about the format of the string may
        /// not be valid in different cultures or in future versions of this product. Instead, use the XSize.ConvertToString() method.
        /// </summary>
        public override string ToString() => ConvertToString(null, null);

        /// <summary>
        /// Returns a string representation of this instance by using the specified format provider.
        /// </summary>
        public string ToString(IFormatProvider provider) => ConvertToString(null, provider);

        /// <summary>
        /// Implements the IFormattable interface. Calls ConvertToString.
        /// </summary>
        string IFormattable.ToString(string format, IFormatProvider provider) => ConvertToString(format, provider);

        /// <summary>
        /// Converts a XSize into a string using the given format provider.
        /// </summary>
        internal string ConvertToString(string format, IFormatProvider provider) => "(" + Width + "; " + Height + ")";

        /// <summary>
        /// Builds the empty size with both dimensions NaN, without going through the public
        /// constructor.
        /// </summary>
        private static XSize CreateEmptySize() => new XSize((byte) 0);

        private XSize(byte unused)
        {
            Width = float.NaN;
            Height = float.NaN;
        }
    }
}
