using System;
using System.Collections;
using Zalsatix.PDFFlow.Internal;

namespace Zalsatix.PDFFlow.Core.Utility
{
    /// <summary>
    /// Argument checks shared by builders, models and services. Each check throws on failure and
    /// returns silently otherwise.
    /// </summary>
    internal static class Precondition
    {
        /// <summary>
        /// Throws ArgumentNullException when the value is null.
        /// </summary>
        public static void NotNull(object value, string name = null, string message = null)
        {
            if (value == null)
                throw message == null ? new ArgumentNullException(name) : new ArgumentNullException(name, message);
        }

        /// <summary>
        /// Throws when the sequence is null or holds no element.
        /// </summary>
        public static void NotEmpty(IEnumerable value, string name = null, string message = null)
        {
            NotNull(value, name, message);
            if (!value.GetEnumerator().MoveNext())
                throw new ArgumentException(message ?? "The collection must not be empty.", name);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the value is below zero. NaN passes.
        /// </summary>
        public static void NotNegative(float value, string name = null, string message = null)
        {
            if (value < 0f)
                throw new ArgumentOutOfRangeException(name, value, message ?? "The value must not be negative.");
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the value is zero, negative or NaN.
        /// </summary>
        public static void BePositive(float value, string name = null, string message = null)
        {
            if (!(value > 0f))
                throw new ArgumentOutOfRangeException(name, value, message ?? "The value must be positive.");
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the value is zero or negative.
        /// </summary>
        public static void BePositive(int value, string name = null, string message = null)
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException(name, value, message ?? "The value must be positive.");
        }

        /// <summary>
        /// Throws InvalidOperationException when any content-item property of the builder has been
        /// set. The initial values (NaN margins, a border of null-width sides, nulls) count as not set.
        /// </summary>
        public static void BePropertiesNotSetup(ContentItemBuilder builder)
        {
            NotNull(builder, nameof(builder));
            if (builder.IsSetup())
                throw new InvalidOperationException("Must apply the style first, apply formatting next.");
        }
    }
}
