/*
 * Builds each exception message by string interpolation, with no other logic. The methods do not
 * check the value they report, so the caller decides when a message applies.
 */
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Core.Utility
{
    /// <summary>
    /// Formats the messages of the exceptions the library throws.
    /// </summary>
    internal static class ErrorMessages
    {
        public static string FormatCannotChangeFluentContext(string contextDestination, string reason) =>
            $"Cannot change the fluent context to {contextDestination}: {reason}";

        /// <summary>
        /// Floats are formatted with the current culture, so 1.5 may print as 1,5 on some systems.
        /// </summary>
        public static string FormatColorChannelErr(float value) =>
            $"The color channel value {value} must lie between 0 and 1.";

        public static string FormatColorChannelByteErr(string value) =>
            $"The color channel value {value} must lie between 0 and 255.";

        /// <summary>
        /// The int overload forwards to the string one, so 300 gives "The color channel value 300
        /// must lie between 0 and 255."
        /// </summary>
        public static string FormatColorChannelByteErr(int value) => FormatColorChannelByteErr(value.ToString());

        public static string FormatContentHasInvalidPosition(string message) =>
            $"{message} is invalid.";

        public static string FormatFontFilePathDoesNotExistsErr(string path) =>
            $"The font file path \"{path}\" does not exist.";

        public static string FormatInvalidPageSizeErr(string message) =>
            $"Invalid size. {message}";

        public static string FormatLayouterWrongType(string typeName) =>
            $"No layouter is registered for the type {typeName}.";

        public static string FormatPathDoesNotExistsErr(string path) =>
            $"The path \"{path}\" does not exist.";

        public static string FormatRGBAColorFormatErr(string color) =>
            $"The color \"{color}\" is not in the #RRGGBB or #RRGGBBAA format.";

        /// <summary>
        /// Expected and current are inserted as given, so each must already be joined into one
        /// string.
        /// </summary>
        public static string FormatTableDataSourceHasDifferentFormat(string expected, string current) =>
            $"The data source has other properties than the table columns. Expected: {expected}. Current: {current}.";

        public static string FormatTabulationValueErr(float value) =>
            $"The tabulation position {value} must lie between 0 and 100 percent.";

        /// <summary>
        /// An enum value prints as its member name, or as its number when it matches no member.
        /// </summary>
        public static string FormatUnknownUnitTypeErr(MeasurementUnit unit) =>
            $"Unknown measurement unit {unit}.";

        public static string FormatWrongItemType(string expected, string actual, string requested) =>
            $"The layouter of {expected} got an item of type {actual} while {requested} was requested.";
    }
}
