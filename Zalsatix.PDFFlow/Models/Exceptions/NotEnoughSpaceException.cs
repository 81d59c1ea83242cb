/*
 * Exception carrying a caller-supplied message and, optionally, the inner exception that caused
 * it.
 */
using System;

namespace Zalsatix.PDFFlow.Models.Exceptions
{
    public class NotEnoughSpaceException : Exception
    {
        public NotEnoughSpaceException(string message) : base(message)
        {
        }

        public NotEnoughSpaceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
