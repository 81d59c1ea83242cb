/*
 * Strips accents from a string by decomposing it, dropping combining marks and recomposing what
 * remains. A null input throws at the first Normalize call.
 */
using System.Linq;
using System.Text;
using System.Globalization;

namespace RalriTix.Services
{
    public static class Helpers
    {
        public static string RemoveAccentsWithNormalization(string inputString)
        {
            // FormD splits an accented letter into a base letter plus a combining mark, so "é"
            // becomes "e" followed by U+0301.
            string normalizedString = inputString.Normalize(NormalizationForm.FormD);

            StringBuilder resultado = new StringBuilder();
            for (int i = 0; i < normalizedString.Length; ++i)
            {
                char c = normalizedString[i];
                UnicodeCategory categoria = CharUnicodeInfo.GetUnicodeCategory(c);
                // Only nonspacing marks are dropped; letters, digits, punctuation and other mark
                // categories pass through unchanged.
                if (categoria == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }
                else
                {
                    resultado.Append(c);
                }
            }
            // Recomposing with FormC puts any remaining decomposable sequences back in composed
            // form.
            return resultado.ToString().Normalize(NormalizationForm.FormC);
        }



    }
}
