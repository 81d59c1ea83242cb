/*
 * Exception whose message the shared error formatter builds from "Position of" followed by the
 * given object name.
 */
using System;
using Zalsatix.PDFFlow.Core.Utility;

namespace Zalsatix.PDFFlow.Models.Exceptions
{
    public class InvalidPositionException : Exception
    {
        public InvalidPositionException(string objectName) : base(
            ErrorMessages.FormatContentHasInvalidPosition($"Position of {objectName}")) { }
    }
}
