using System.Globalization;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Maps a column to a property of bound data objects, formatting its value with DisplayFormat
    /// in Culture.
    /// </summary>
    internal class TableColumnBinding
    {
        /// <summary>
        /// The text displayed in column's header
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// The name of the property of the object bounded.
        /// </summary>
        public string BoundedProperty { get; set; }

        /// <summary>
        /// The object's property format. The value of the property will be formated
        /// accoridng to this string
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// The culture in which the object's propert's object will be formated.
        /// </summary>
        public CultureInfo Culture { get; set; }
    }
}
