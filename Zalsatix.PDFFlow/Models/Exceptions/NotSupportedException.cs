using System;

namespace Zalsatix.PDFFlow.Models.Exceptions
{
    /// <summary>
    /// Thrown when a builder is asked for something the library does not support.
    /// </summary>
    public class NotSupportedException : Exception
    {
        public NotSupportedException(string message) : base(message)
        {
        }
    }
}
