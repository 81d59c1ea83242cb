namespace Zalsatix.PDFFlow.Models.Enumerations
{
    /// <summary>
    /// The styles cover Arabic, Latin, Roman and Cyrillic numbering.
    /// </summary>
    public enum NumerationStyle
    {
        /// <summary>
        /// 1, 2, ...
        /// </summary>
        Arabic,

        /// <summary>
        /// A, B, C, ...
        /// </summary>
        UpperLatin,

        /// <summary>
        /// a, b, c, ...
        /// </summary>
        LowerLatin,

        /// <summary>
        /// I, II, III, IV, ...
        /// </summary>
        UpperRoman,

        /// <summary>
        /// i, ii, iii, iv, ...
        /// </summary>
        LowerRoman,

        /// <summary>
        /// А, Б, В, ...
        /// </summary>
        UpperCyrillic,

        /// <summary>
        /// а, б, в, ...
        /// </summary>
        LowerCyrillic
    }
}
