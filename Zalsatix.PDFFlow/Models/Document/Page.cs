/*
 * Holds one page setup: size, orientation, paper size, margins, starting page number,
 * repeating-area priority and numeration style. It also computes the width left between the side
 * margins.
 */
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;
using Zalsatix.PDFFlow.Utils;
using System;

namespace Zalsatix.PDFFlow.Models.Document
{
    internal sealed class Page
    {
        public XUnit Width { get; set; }
        public XUnit Height { get; set; }
        public PageOrientation Orientation { get; set; }
        public PaperSize Size { get; set; }
        public Box Margins { get; set; } = Box.Empty;
        public uint PageNumberStart { get; set; }
        public RepeatingAreaPriority RepeatingAreaPriority { get; set; }

        private NumerationStyle _numeration;

        public NumerationStyle NumerationStyle 
        {
            get => _numeration;
            // Only the three styles below are accepted. Any other value throws
            // NotSupportedException and leaves the stored style unchanged.
            set
            {
                switch (value)
                {
                    case NumerationStyle.Arabic:
                    case NumerationStyle.LowerRoman:
                    case NumerationStyle.UpperRoman:
                        _numeration = value;
                        break;
                    default:
                        throw new NotSupportedException("Section.Page.NumerationStyle can only have the values of Arabic, LowerRoman or UpperRoman");
                }
            }
        }

        /// <summary>
        /// Each side margin may be absolute or a percent of Width, and an unset margin counts as 0.
        /// For example, Width 600pt with Left 10% and Right 20pt gives 600 - 60 - 20 = 520pt.
        /// </summary>
        internal XUnit GetFreeSpaceWidth()
        {
            return Width - Width.TryConvertFromPercent(Margins.Left) - Width.TryConvertFromPercent(Margins.Right);
        }
    }
}
