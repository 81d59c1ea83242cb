using System;
using System.Collections.Generic;
using System.Globalization;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// Internal struct for specifying size coordinates in different measurement units.
    /// </summary>
    public readonly struct XUnit : IFormattable, IComparable<XUnit>, INull
    {
        /// <summary>
        /// Zero XUnit value
        /// </summary>
        public static readonly XUnit Zero = new XUnit(0, MeasurementUnit.Point);

        /// <summary>
        /// Value stands for the empty(not specified) XUnit value(i.e. float.NaN)
        /// </summary>
        public static readonly XUnit Null = new XUnit(float.NaN);

        /// <summary>
        /// The value of this instance in its measurement unit.  
        /// </summary>
        public float Value
        {
            get
            {
                // Reading an unset value throws InvalidOperationException. The unit conversions,
                // CompareTo and ToString read Value, so they throw on an unset instance too. Check
                // HasValue or use GetValueOrDefault first.
                if (IsNull())
                    throw new InvalidOperationException();

                return _Value;
            }
        }
        /// <summary>
        /// Raw storage that may be NaN. IsNull tests this field and does not throw.
        /// </summary>
        private float _Value { get; }

        /// <summary>
        /// Gets the unit you specified in the constructor.  
        /// </summary>
        public MeasurementUnit Type { get; }

        /// <summary>
        /// Initializes a new instance of the XUnit struct with a value and a specified unit.  
        /// </summary>
        /// <param name="value">The initial value.</param>
        /// <param name="munit">A value that indicates which measurement unit is used for the specified value.</param>
        public XUnit(float value, MeasurementUnit munit = MeasurementUnit.Point)
        {
            // Nothing is checked here: NaN, negative numbers and any unit are stored as given.
            _Value = value;
            Type = munit;
        }

        /// <summary>
        /// Returns 'true' if the unit has a specific (not empty) value.
        /// </summary>
        public bool HasValue() => !IsNull();

        /// <summary>
        /// Returns 'true' if the unit is empty.
        /// </summary>
        public bool IsNull() => float.IsNaN(_Value);

        /// <summary>
        /// Just for Nullable immitation
        /// </summary>
        public float GetValueOrDefault()
        {
            // An unset value gives 0.
            if (!IsNull())
                return _Value;

            return Zero.Value;
        }

        /// <summary>
        /// Returns the value of this instance converted to PostScript points.
        /// </summary>
        public float Point
        {
            get
            {
                // All conversions use 72 points per inch: 1in = 72pt, 25.4mm = 72pt, 2.54cm =
                // 72pt.
                switch (Type)
                {
                    case MeasurementUnit.Point:
                        return Value;
                    // Pixels count 96 per inch, so 96px = 72pt and 1px = 0.75pt.
                    case MeasurementUnit.Pixel:
                        return Value * InchFactor / PixelFactor;
                    case MeasurementUnit.Inch:
                        return Value * InchFactor;
                    case MeasurementUnit.Millimeter:
                        return Value * InchFactor / 25.4f;
                    case MeasurementUnit.Centimeter:
                        return Value * InchFactor / 2.54f;
                    // Percent has no absolute size. The raw number passes through unchanged, so
                    // 50% reads as 50.
                    case MeasurementUnit.Percent:
                        return Value;

                }
                // Any unit without a case, such as Page, throws here.
                throw new InvalidCastException("Unit has invalid value.");
            }
        }

        /// <summary>
        /// Returns the value of this instance converted to inches.
        /// </summary>
        public float Inch
        {
            get
            {
                // Only the four absolute units convert to inches. Pixel, Percent and Page throw.
                switch (Type)
                {
                    case MeasurementUnit.Point:
                        return Value / InchFactor;
                    case MeasurementUnit.Inch:
                        return Value;
                    case MeasurementUnit.Millimeter:
                        return Value / 25.4f;
                    case MeasurementUnit.Centimeter:
                        return Value / 2.54f;

                }
                throw new InvalidCastException("Unit has invalid value.");
            }
        }

        /// <summary>
        /// Returns the value of this instance converted to millimeters.
        /// </summary>
        public float Millimeter
        {
            get
            {
                switch (Type)
                {
                    case MeasurementUnit.Point:
                        // 72pt gives 25.4mm.
                        return Value * 25.4f / InchFactor;
                    case MeasurementUnit.Inch:
                        return Value * 25.4f;
                    case MeasurementUnit.Millimeter:
                        return Value;
                    case MeasurementUnit.Centimeter:
                        return Value * 10f;
                }
                throw new InvalidCastException("Unit has invalid value.");
            }
        }

        /// <summary>
        /// Returns the value of this instance converted to centimeters.
        /// </summary>
        public float Centimeter
        {
            get
            {
                switch (Type)
                {
                    case MeasurementUnit.Point:
                        // 72pt gives 2.54cm.
                        return Value * 2.54f / InchFactor;
                    case MeasurementUnit.Inch:
                        return Value * 2.54f;
                    case MeasurementUnit.Millimeter:
                        return Value / 10f;
                    case MeasurementUnit.Centimeter:
                        return Value;
                }
                throw new InvalidCastException("Unit has invalid value.");
            }
        }

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        public string ToString(IFormatProvider formatProvider) => Value.ToString(formatProvider) + GetSuffix();

        /// <summary>
        /// Returns the string representation of this instance using the specified format.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => Value.ToString(format, formatProvider) + GetSuffix();

        public int CompareTo(XUnit other)
        {
            // Orders by raw number and ignores the unit, so 1in sorts below 2pt. Throws if either
            // value is unset.
            return Comparer<float>.Default.Compare(Value, other.Value);
        }

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture) + GetSuffix();

        private string GetSuffix()
        {
            // Units without a case, including Page, throw.
            switch (Type)
            {
                case MeasurementUnit.Point:
                    return "pt";
                case MeasurementUnit.Inch:
                    return "in";
                case MeasurementUnit.Millimeter:
                    return "mm";
                case MeasurementUnit.Centimeter:
                    return "cm";
                case MeasurementUnit.Percent:
                    return "%";
                case MeasurementUnit.Pixel:
                    return "px";
            }
            throw new InvalidCastException("Unit has invalid value.");
        }

        /// <summary>
        /// Completes AdobeValueKind.Point to Xunit convertation
        /// </summary>
        public static XUnit FromPoint(float value) => new XUnit(value, MeasurementUnit.Point);

        /// <summary>
        /// Completes AdobeValueKind.Inch to Xunit convertation
        /// </summary>
        public static XUnit FromInch(float value) => new XUnit(value, MeasurementUnit.Inch);

        /// <summary>
        /// Completes AdobeValueKind.Millimeter to Xunit convertation
        /// </summary>
        public static XUnit FromMillimeter(float value) => new XUnit(value, MeasurementUnit.Millimeter);

        /// <summary>
        /// Completes AdobeValueKind.Centimeter to Xunit convertation
        /// </summary>
        public static XUnit FromCentimeter(float value) => new XUnit(value, MeasurementUnit.Centimeter);

        /// <summary>
        /// Completes AdobeValueKind.Pixel to Xunit convertation
        /// </summary>
        public static XUnit FromPixel(float value) => new XUnit(value, MeasurementUnit.Pixel);

        /// <summary>
        /// Completes AdobeValueKind.Percent to Xunit convertation
        /// </summary>
        public static XUnit FromPercent(float value) => new XUnit(value, MeasurementUnit.Percent);

        /// <summary>
        /// Takes a share of val in val's own unit: FromPercent(50, 200mm) gives 100mm.
        /// </summary>
        public static XUnit FromPercent(float percent, XUnit val) => new XUnit(val.Value * percent/100, val.Type);

        /// <summary>
        /// Gives the value in points; a percent value is taken as that share of this instance. An
        /// unset value gives 0.
        /// </summary>
        internal float TryConvertFromPercent(XUnit value)
        {
            if (value.IsNull())
                return 0f;
            return value.Type == MeasurementUnit.Percent ? Point * value.Value / 100f : value.Point;
        }

        /// <summary>
        /// Throws ArgumentException on text the parser rejects.
        /// </summary>
        public static implicit operator XUnit(string value) => XUnitParser.Parse(value);

        /// <summary>
        /// Bare numbers are points.
        /// </summary>
        public static implicit operator XUnit(int value) => new XUnit(value, MeasurementUnit.Point);

        public static implicit operator XUnit(float value) => new XUnit(value, MeasurementUnit.Point);

        // XUnit will be used very often. But at the moment I see no way to get implicit conversions optional...
        public static implicit operator float(XUnit value) => value.Point;

        public static bool operator ==(XUnit value1, XUnit value2)
        {
            // Two unset values are equal, and an unset value never equals a set one.
            if (value1.IsNull() && value2.IsNull())
                return true;

            if (value1.IsNull() || value2.IsNull())
                return false;

            // Set values must match in both unit and number, so 1in != 72pt.
            return value1.Type == value2.Type && value1.Value == value2.Value;
        }

        public static bool operator !=(XUnit value1, XUnit value2) => !(value1 == value2);

        public override bool Equals(object obj)
        {
            if (obj is XUnit)
            {
                var xu = (XUnit)obj;
                return this == xu;
            }
            return false;
        }

        public override int GetHashCode() => IsNull() ? 0 : Value.GetHashCode() ^ Type.GetHashCode();

        /// <summary>
        /// Parse the string
        /// </summary>
        /// <param name="value">The unit as string (valid suffixes are: pt, cm, mm, in, px, pg)</param>
        /// <returns>XUnit value</returns>
        public static XUnit Parse(string value) => XUnitParser.Parse(value);

        /// <summary>
        /// Does the value type conversion
        /// </summary>
        /// <param name="type">Returned value type</param>
        /// <returns>Value converted to the specific type</returns>
        public XUnit ConvertType(MeasurementUnit type)
        {
            // The same unit returns unchanged without reading Value, so an unset value passes
            // through here.
            if (Type == type) 
                return this;

            // Pixel, Percent and Page targets throw ArgumentException. A Pixel or Percent source
            // converting to inch, mm or cm throws InvalidCastException from the getters.
            switch (type)
            {
                case MeasurementUnit.Point:
                    return new XUnit(Point, MeasurementUnit.Point);
                case MeasurementUnit.Inch:
                    return new XUnit(Inch, MeasurementUnit.Inch);
                case MeasurementUnit.Centimeter:
                    return new XUnit(Centimeter, MeasurementUnit.Centimeter);
                case MeasurementUnit.Millimeter:
                    return new XUnit(Millimeter, MeasurementUnit.Millimeter);
            }

            throw new ArgumentException(ErrorMessages.FormatUnknownUnitTypeErr(type), nameof(type));
        }

        public const float PointFactor = 1f; // 1 pt = 1/72 inch
        public const float InchFactor = 72f;
        public const float PixelFactor = 96f;
        /// <summary>
        /// Points per millimeter, 72 / 25.4 = 2.8346457. CentimeterFactor is ten times this.
        /// </summary>
        public const float MillimeterFactor = 2.8346457f;
        public const float CentimeterFactor = 28.346457f;
        public const float PixelAccuracy = 0.03f; // a fixed value for accuracy of comparing pixel values
    }

    public static class XUnitParser
    {
        /// <summary>
        /// Takes an optional minus, digit groups separated by comma, whitespace, dot or underscore,
        /// optional spaces and an optional suffix. Every suffix admitted here has a case in
        /// TryParse.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex MRegex = new  System.Text.RegularExpressions.Regex(@"^(?<number>-?(\d+)([\,\s\._]\d+)*)(\s*)(?<unit>%|'|em|pt|cm|mm|in|px|pg)?$", System.Text.RegularExpressions.RegexOptions.Compiled);

        public static XUnit Parse(string value)
        {
            if (!TryParse(value, out var parsedUnit))
                throw new ArgumentException("The value cannot be parsed as a unit", nameof(value));
            return parsedUnit;
        }

        /// <summary>
        /// In the invariant culture a comma groups thousands and a dot marks decimals, so
        /// "1,234.5mm" reads as 1234.5mm.
        /// </summary>
        public static bool TryParse(string value, out XUnit result) => TryParse(value, CultureInfo.InvariantCulture, out result);

        public static bool TryParse(string value, IFormatProvider formatProvider, out XUnit result)
        {
            // Every failing path returns false and sets result to 0pt.
            if (value == null)
            {
                result = new XUnit(0, MeasurementUnit.Point);
                return false;
            }
            var match = MRegex.Match(value);
            if (!match.Success)
            {
                result = new XUnit(0, MeasurementUnit.Point);
                return false;
            }
            // The regex admits separators that float.TryParse rejects for the culture, so "1_000"
            // and "1.2.3" match the pattern but fail here.
            if (!float.TryParse(match.Groups["number"].Value, NumberStyles.Integer | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, formatProvider,
                out var numberAsFloat))
            {
                result = new XUnit(0, MeasurementUnit.Point);
                return false;
                
            }

            MeasurementUnit unit;
            switch (match.Groups["unit"].Value)
            {
                case "%":
                    unit = MeasurementUnit.Percent;
                    break;
                // No suffix and "em" both mean points. "em" is not scaled by any font size.
                case "":
                case "pt":
                case "em":
                    unit = MeasurementUnit.Point;
                    break;
                case "mm":
                    unit = MeasurementUnit.Millimeter;
                    break;
                case "cm":
                    unit = MeasurementUnit.Centimeter;
                    break;
                // A single quote means inches: "2'" gives 2in.
                case "'":
                case "in":
                    unit = MeasurementUnit.Inch;
                    break;
                case "px":
                    unit = MeasurementUnit.Pixel;
                    break;
                // Page values parse, but Point, ToString and ConvertType throw for them.
                case "pg":
                    unit = MeasurementUnit.Page;
                    break;
                default:
                    result = new XUnit(0, MeasurementUnit.Point);
                    return false;
            }

            result = new XUnit(numberAsFloat, unit);
            return true;
        }
    }
}
