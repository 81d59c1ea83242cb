/*
 * Exception whose message the shared formatter builds from the fluent context that could not be
 * entered and the reason given.
 */
using Zalsatix.PDFFlow.Core.Utility;
using System;

namespace Zalsatix.PDFFlow.Models.Exceptions
{
    public class UnableToChangeFluentContextException : Exception
    {
        public UnableToChangeFluentContextException(string contextDestination, string reason) : base(ErrorMessages.FormatCannotChangeFluentContext(contextDestination, reason))
        {
        }
    }
}
