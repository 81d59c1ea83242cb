using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal static class StyleExtensions
    {
        /// <summary>
        /// Tells whether a style or formatting value is unset: null, an empty string, NaN, an
        /// XUnit/Font/BorderSide that reports itself null, or Color.None.
        /// </summary>
        public static bool IsNull(object value)
        {
            switch (value)
            {
                case null:
                    return true;
                case string text:
                    return text.Length == 0;
                case float number:
                    return float.IsNaN(number);
                case INull nullable:
                    return nullable.IsNull();
                case Color color:
                    return color == Color.None;
                default:
                    return false;
            }
        }
    }
}
