/*
 * Color stores an RGBA colour as four bytes. It can be built from bytes, from 0–1 floats or from
 * an HTML hex string, and ToFloatValues turns it back into 0–1 floats. Equality and hashing use
 * all four channels, so two transparent colours with different RGB bytes are not equal.
 */
using System;
using System.Globalization;
using Zalsatix.PDFFlow.Core.Utility;

namespace Zalsatix.PDFFlow.Models.Shared
{
    public struct Color
    {
        private const byte ByteFraction = 51;
        private const byte HexFraction = 51;
        private const float DecFraction = 0.2f;

        /// <summary>
        /// All four channels must match, including alpha.
        /// </summary>
        public bool Equals(Color other)
        {
            return R == other.R && G == other.G && B == other.B && A == other.A;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj is Color color)
            {
                return Equals(color);
            }
            return false;
        }

        /// <summary>
        /// Folds the channels in R, G, B, A order, multiplying by 397 and XOR-ing each step;
        /// unchecked lets the multiply wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = R.GetHashCode();
                hashCode = (hashCode * 397) ^ G.GetHashCode();
                hashCode = (hashCode * 397) ^ B.GetHashCode();
                hashCode = (hashCode * 397) ^ A.GetHashCode();

                return hashCode;
            }
        }

        public Color(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte R { get; internal set; }
        public byte G { get; internal set; }
        public byte B { get; internal set; }
        public byte A { get; internal set; }

        /// <summary>
        /// Only alpha is checked, so None and any colour with A of 0 count as transparent.
        /// </summary>
        public bool IsTransparent => A == 0;

        public static Color White => new Color { R = 255, G = 255, B = 255, A = 255 };
        public static Color Black => new Color { R = 0, G = 0, B = 0, A = 255 };
        public static Color Red => new Color { R = 255, G = 0, B = 0, A = 255 };
        public static Color Green => new Color { R = 0, G = 255, B = 0, A = 255 };
        public static Color Blue => new Color { R = 0, G = 0, B = 255, A = 255 };
        public static Color Yellow => new Color { R = 255, G = 255, B = 0, A = 255 };
        public static Color Gray => new Color { R = 128, G = 128, B = 128, A = 255 };
        /// <summary>
        /// None has all channels zero, unlike the opaque named colours above it.
        /// </summary>
        public static Color None => new Color { A = 0 };

        /// <summary>
        /// Each channel must lie in 0–1 or ByteFromDec throws. With the default alpha of 1 the
        /// result is opaque.
        /// </summary>
        public static Color FromRgba(float r, float g, float b, float a = 1f) =>
            new Color(ByteFromDec(r), ByteFromDec(g), ByteFromDec(b), ByteFromDec(a));

        public static Color FromRgba(double r, double g, double b, double a = 1d) =>
            FromRgba((float)r, (float)g, (float)b, (float)a);

        /// <summary>
        /// After leading '#' characters are stripped, six digits give an opaque colour, so
        /// "#FF8000" becomes 255, 128, 0, 255. Any other length is read as eight RRGGBBAA digits.
        /// Parse or substring failures, including strings that are too short, are rethrown as
        /// ArgumentException with the original as inner exception.
        /// </summary>
        public static Color FromHtml(string htmlColor)
        {
            htmlColor = htmlColor.TrimStart('#');
            var color = new Color(0, 0, 0, 255);
            try
            {
                if (htmlColor.Length == 6)
                {
                    color = new Color(
                        byte.Parse(htmlColor.Substring(0, 2), NumberStyles.HexNumber),
                        byte.Parse(htmlColor.Substring(2, 2), NumberStyles.HexNumber),
                        byte.Parse(htmlColor.Substring(4, 2), NumberStyles.HexNumber),
                        255);
                }
                else
                {
                    color = new Color(
                        byte.Parse(htmlColor.Substring(0, 2), NumberStyles.HexNumber),
                        byte.Parse(htmlColor.Substring(2, 2), NumberStyles.HexNumber),
                        byte.Parse(htmlColor.Substring(4, 2), NumberStyles.HexNumber),
                        byte.Parse(htmlColor.Substring(6, 2), NumberStyles.HexNumber));
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException(ErrorMessages.FormatRGBAColorFormatErr(htmlColor), nameof(htmlColor), ex);
            }
            return color;
        }

        /// <summary>
        /// Scales by 255 and rounds halves away from zero, so 0.5 gives 127.5 and then 128. Values
        /// below 0 or above 1 throw ArgumentOutOfRangeException.
        /// </summary>
        private static byte ByteFromDec(float f)
        {
            if (f == 0f) return 0;
            if (f < 0f || f > 1f)
                throw new ArgumentOutOfRangeException(ErrorMessages.FormatColorChannelErr(f));
            return Convert.ToByte(Math.Round(f * 255f, 0, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Divides by 255 and keeps three decimals, so 128 gives 0.502 and 255 gives 1.
        /// </summary>
        private static float DecFromByte(byte f)
        {
            if (f == 0) return 0f;
            if (f > 255)
                throw new ArgumentOutOfRangeException(ErrorMessages.FormatColorChannelByteErr(f.ToString()));
            return Convert.ToSingle(Math.Round(f / 255f, 3, MidpointRounding.AwayFromZero));
        }

        private static byte ByteFromHex(int f)
        {
            if (f == 0) return 0;
            if (f < 0 || f > 255)
                throw new ArgumentOutOfRangeException(ErrorMessages.FormatColorChannelByteErr(f));
            return Convert.ToByte(Math.Round((float)(f / 255), 0, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Returns R, G, B and A in that order, each as a 0–1 float from DecFromByte.
        /// </summary>
        public (float, float, float, float) ToFloatValues() =>
            (DecFromByte(R), DecFromByte(G), DecFromByte(B), DecFromByte(A));

        public static bool operator ==(Color c1, Color c2) => c1.Equals(c2);

        public static bool operator !=(Color c1, Color c2) => !c1.Equals(c2);
    }
}
