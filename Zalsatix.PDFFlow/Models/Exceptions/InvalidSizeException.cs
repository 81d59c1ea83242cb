/*
 * Exception for invalid page sizes: the parameter name and an optional detail fill a local
 * template, which the shared page-size error formatter then wraps.
 */
using System;
using Zalsatix.PDFFlow.Core.Utility;

namespace Zalsatix.PDFFlow.Models.Exceptions
{
    public class InvalidSizeException : Exception
    {
        /// <summary>
        /// The one-argument constructor passes an empty detail, so its message ends after "value.
        /// ".
        /// </summary>
        private const string LocalMessage = @"Parameter {0} has invalid value. {1}";

        public InvalidSizeException(string paramName) : base(ErrorMessages.FormatInvalidPageSizeErr(
            string.Format(LocalMessage, paramName, string.Empty)))
        {
        }

        public InvalidSizeException(string paramName, string message) : base(ErrorMessages.FormatInvalidPageSizeErr(
            string.Format(LocalMessage, paramName, message)))
        {
        }
    }
}
