/*
 * Turns a positive number into Roman numerals or a letter sequence, and anything else into
 * invariant-culture Arabic digits. GetFormattedNumber picks the form from the style, and each
 * lower-case style builds the upper-case text and then lowers it. Roman text comes from greedy
 * subtraction over two tables read in step. Letter text is a count without a zero digit over
 * whichever alphabet is passed in.
 */
using System.Globalization;
using System.Text;
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.UserUtils
{
    /// <summary>
    /// Writes page and list numbers in Arabic, Roman, Latin-letter or Cyrillic-letter form.
    /// </summary>
    internal static class NumerationFormatter
    {
        private const string Latin = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Cyrillic = "АБВГДЕЖЗИКЛМНОПРСТУФХЦЧШЩЭЮЯ";

        /// <summary>
        /// The arrays pair up index for index from the largest value down, and pairs such as 900
        /// with CM give subtractive forms with no extra rule. For example, 1994 takes M, then CM,
        /// XC and IV, giving MCMXCIV. No upper limit applies, so 4000 becomes MMMM.
        /// </summary>
        private static readonly int[] RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static readonly string[] RomanDigits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        /// <summary>
        /// Numbers below 1 have no Roman or letter form and are written in Arabic digits. Letters
        /// go on after the last one with two letters: Z, AA, AB, ...
        /// </summary>
        public static string GetFormattedNumber(int number, NumerationStyle style)
        {
            if (number < 1)
                return number.ToString(CultureInfo.InvariantCulture);
            switch (style)
            {
                case NumerationStyle.UpperRoman:
                    return ToRoman(number);
                case NumerationStyle.LowerRoman:
                    return ToRoman(number).ToLowerInvariant();
                case NumerationStyle.UpperLatin:
                    return ToLetters(number, Latin);
                case NumerationStyle.LowerLatin:
                    return ToLetters(number, Latin).ToLowerInvariant();
                case NumerationStyle.UpperCyrillic:
                    return ToLetters(number, Cyrillic);
                case NumerationStyle.LowerCyrillic:
                    return ToLetters(number, Cyrillic).ToLowerInvariant();
                // Arabic, and any style value not listed, falls back to plain digits.
                default:
                    return number.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static string ToRoman(int number)
        {
            var result = new StringBuilder();
            for (int i = 0; i < RomanValues.Length; i++)
            {
                while (number >= RomanValues[i])
                {
                    result.Append(RomanDigits[i]);
                    number -= RomanValues[i];
                }
            }
            return result.ToString();
        }

        private static string ToLetters(int number, string alphabet)
        {
            var result = new StringBuilder();
            while (number > 0)
            {
                // Decrementing before each digit is what removes the zero digit. With 26 letters,
                // 26 becomes 25, which gives Z and leaves 0, so the result is "Z". 27 becomes 26,
                // which gives A and leaves 1, and that 1 becomes 0, which gives A again, so the
                // result is "AA".
                number--;
                result.Insert(0, alphabet[number % alphabet.Length]);
                number /= alphabet.Length;
            }
            return result.ToString();
        }
    }
}
