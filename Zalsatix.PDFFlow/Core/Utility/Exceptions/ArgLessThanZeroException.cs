using System;

namespace Zalsatix.PDFFlow.Core.Utility.Exceptions
{
    /// <summary>
    /// Thrown when an argument that must not be negative is below zero.
    /// </summary>
    public class ArgLessThanZeroException : ArgumentOutOfRangeException
    {
        public ArgLessThanZeroException(string argName, string message) : base(argName, message)
        {
        }
    }
}
