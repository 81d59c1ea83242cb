/*
 * Clone starts a recursive copy with an identity-keyed map from source objects to their copies;
 * Copy returns simple values unchanged, reuses copies already made, and rebuilds arrays and
 * objects element by element or field by field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zalsatix.PDFFlow.Reflection
{
    /// <summary>
    /// Deep copy of an object graph by its fields. Strings, delegates, types and other simple
    /// values are shared; every other reference is copied once, so shared references and cycles
    /// keep their shape in the copy.
    /// </summary>
    internal static class ObjectCopier
    {
        public static T Clone<T>(T source)
        {
            if (source == null)
                return default;
            // The map compares keys by reference, so two equal but distinct objects get separate
            // copies.
            return (T)Copy(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null)
                return null;
            Type type = source.GetType();
            if (type.IsPrimitive || type.IsEnum || source is string || source is Delegate || source is Type
                || source is MemberInfo || source is System.Text.Encoding)
                return source;
            if (copies.TryGetValue(source, out object done))
                return done;

            if (source is Array array)
            {
                // This is a shallow clone; primitive elements need no further copying.
                Array arrayCopy = (Array)array.Clone();
                copies[source] = arrayCopy;
                if (!type.GetElementType().IsPrimitive)
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Copy(array.GetValue(i), copies), i);
                return arrayCopy;
            }

            object copy = RuntimeHelpers.GetUninitializedObject(type);
            // Registering the copy before its fields are copied lets a cycle back to this object
            // find it; boxed value types are left out, as each box is a distinct object.
            if (!type.IsValueType)
                copies[source] = copy;
            // DeclaredOnly returns just the type's own fields, so walking up the base types also
            // reaches private inherited ones.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(copy, Copy(field.GetValue(source), copies));
            }
            return copy;
        }
    }
}
