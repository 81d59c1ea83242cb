/*
 * Reports a table data source whose properties differ from the expected ones. Each name list is
 * joined with ", ", and a null list shows as empty.
 */
using Zalsatix.PDFFlow.Core.Utility;
using System;

namespace Zalsatix.PDFFlow.Models.Exceptions
{
    public class TableDataSourceException : Exception
    {
        public TableDataSourceException(string[] expectedProperties, string[] currentProperties) : 
            base(ErrorMessages.FormatTableDataSourceHasDifferentFormat(
                string.Join(", ", expectedProperties ?? new string[0]), 
                string.Join(", ", currentProperties ?? new string[0])))
        {
        }
    }
}
