/*
 * String constants naming standard PDF base font families. Because they are const, their values
 * are compiled into calling code.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    public static class FontNames
    {
        public const string Courier = "Courier";
        public const string Helvetica = "Helvetica";
        public const string Times = "Times";
        public const string Symbol = "Symbol";
        public const string ZapfDingbats = "ZapfDingbats";
    }
}
