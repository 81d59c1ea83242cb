/*
 * Builds a date field element that either holds a fixed DateTime or follows the current time, with
 * an optional format provider string. The constructor that is chosen sets the Now flag, and that
 * flag decides the mode. In Now mode, Value reads the clock on every access. Build passes the
 * stored value, the flag and the provider to the Date model rather than Value, so the model gets
 * the same mode. The style comes from the first one found: this builder's own style, the
 * paragraph's date style, the paragraph's style, then the sheet default.
 */
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Utils;
using System;

namespace Zalsatix.PDFFlow.Builder
{
    internal sealed class DateBuilder : FieldTextElementBuilder
    {
        private readonly DateTime _value;
        public bool Now { get; }
        /// <summary>
        /// Value is read fresh on each call in Now mode, so two reads can differ. The stored _value
        /// stays default(DateTime) unless a fixed value or FromDate supplied one.
        /// </summary>
        public DateTime Value => Now ? DateTime.Now : _value;
        public string? FormatProvider { get; }

        private DateBuilder(DateTime value, string? formatProvider)
        {
            _value = value;
            FormatProvider = formatProvider;
            Now = false;
        }

        private DateBuilder(string? formatProvider)
        {
            Now = true;
            FormatProvider = formatProvider;
        }

        /// <summary>
        /// FromDate uses this constructor to copy both the stored value and the Now flag, so a date
        /// that follows the clock still follows it after the round trip.
        /// </summary>
        private DateBuilder(DateTime value, string? formatProvider, bool now)
        {
            Now = now;
            FormatProvider = formatProvider;
            _value = value;
        }

        /// <summary>
        /// The ?? chain takes the first non-null style builder, and only then is BuildForParagraph
        /// called on it.
        /// </summary>
        internal ParagraphElement Build() => new Models.Fields.Date(StyleUtils.GenerateFinalFormattingFromStyleAndUserDefinedValues<FormattedTextElementFormatting>((StyleBuilder ?? ParagraphBuilder?.GetStyleSet().DateStyle ?? ParagraphBuilder?.GetStyle() ?? UserUtils.StyleSheet.DefaultStyleBuilder()).BuildForParagraph(fetchDefaults: true), Formatting), _value, Now, FormatProvider);

        public static FormattedTextElementBuilder New(DateTime value, string? formatProvider = null) => new DateBuilder(value, formatProvider);

        /// <summary>
        /// Track current <see cref="DateTime.Now"/>
        /// </summary>
        public static FormattedTextElementBuilder New(string? formatProvider) => new DateBuilder(formatProvider);

        internal static DateBuilder FromDate(Date date) => new DateBuilder(date.Value, date.FormatProvider, date.Now);
    }
}
