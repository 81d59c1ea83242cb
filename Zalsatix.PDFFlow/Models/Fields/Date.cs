/*
 * Field text element for a date field that holds a fixed date, a flag for using the current time,
 * and a format-provider string.
 */
using System;
using Zalsatix.PDFFlow.Formatting;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Models.Fields
{
    internal sealed class Date : FieldTextElement
    {
        private readonly DateTime _value;

        public bool Now { get; }
        /// <summary>
        /// When Now is true the stored value is ignored, and each read returns the clock time at
        /// that moment.
        /// </summary>
        public DateTime Value => Now ? DateTime.Now : _value;
        public string FormatProvider { get; }

        public Date(FormattedTextElementFormatting formatting, DateTime value, bool now,
            string formatProvider) : base(formatting)
        {
            _value = value;
            Now = now;
            FormatProvider = formatProvider;
        }
    }
}
