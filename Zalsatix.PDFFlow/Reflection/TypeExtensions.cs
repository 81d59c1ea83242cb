using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zalsatix.PDFFlow.Reflection
{
    /// <summary>
    /// Reflection helpers that classify types (simple, complex, collection), produce default values
    /// and coerce values between types.
    /// </summary>
    internal static class TypeExtensions
    {
        private static readonly Type _nullableType = typeof(Nullable<>);
        private static readonly Type _stringType = typeof(String);
        private static readonly Type _byteArrayType = typeof(Byte[]);

        private static readonly Type _genericCollectionType = typeof(ICollection<>);
        private static readonly Type _collectionType = typeof(System.Collections.ICollection);
        private static readonly Type _genericDictionaryType = typeof(IDictionary<,>);
        private static readonly Type _dictionaryType = typeof(System.Collections.IDictionary);

        /// <summary>
        /// Value types always count, because they have an implicit parameterless constructor;
        /// reference types need a public parameterless one.
        /// </summary>
        public static Boolean HasDefaultConstructor(this Type type)
        {
            return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>
        /// Returns true if the given type is a primitve type or a simple object type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSimpleType(this Type type)
        {
            // Nullable<T> counts as simple exactly when T does, checked by recursing on T.
            return
                type.IsPrimitive || _simpletypes.Contains(type) ||
                Convert.GetTypeCode(type) != TypeCode.Object||
                type.IsEnum ||
                (type.IsGenericType &&
                type.GetGenericTypeDefinition() == typeof(Nullable<>) &&
                IsSimpleType(type.GetGenericArguments()[0]));
        }

        /// <summary>
        /// Does this type represent a class/complex type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsComplex(this Type type)
        {
            // Every reference type except string counts as complex, including arrays and byte[];
            // structs such as DateTime never do.
            return type.IsValueType == false && type != typeof(string);
        }

        /// <summary>
        /// Determines whether this type is a complex or collection type, 
        /// but considered non-primitive by CSL, e.g. not a value, string or byte[] type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsCustomComplex(this Type type)
        {
            // For a collection this tests its element type, so List<string> is not custom complex
            // but List<Font> is.
            var elType = type.GetCustomElementType();
            return elType != null && elType.IsComplex();
        }

        /// <summary>
        /// Returns the element type of the value's type, or of the given type
        /// when the value is null.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Type GetCustomElementType(this Type type, object value)
        {
            if (value == null)
                return type.GetCustomElementType();

            return value.GetType().GetCustomElementType();
        }

        /// <summary>
        /// Returns the element type of a custom collection or array. 
        /// Non-collection types return the type itself.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetCustomElementType(this Type type)
        {
            // Non-collection types are their own element type.
            if (!type.IsCollection())
                return type;

            if (type.IsArray)
            {
                return type.GetElementType();
            }

            // Non-array collections use their first generic argument, so for
            // Dictionary<TKey,TValue> this gives TKey. A non-generic type uses the argument of
            // the IEnumerable<T> it implements.
            return (type.IsGenericType ? type : type.GetInterface(typeof(IEnumerable<>).Name)).GetGenericArguments()[0];
        }


        /// <summary>
        /// Determines whether the value's type, or the given type when the value
        /// is null, is a custom complex type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsCustomComplex(this Type type, object value)
        {
            if (value == null)
                return type.IsCustomComplex();

            return value.GetType().IsCustomComplex();
        }

        /// <summary>
        /// Gets a Type&lt;&gt; default
        /// </summary>
        /// <param name="t">The <see cref="Type"/> that points at a value type.</param>
        /// <returns>
        /// Returns the default value on the relative type. 
        /// Zero int's, 0.0f floats and etc etc
        /// </returns>
        public static object GetDefault(this Type t)
        {
            // Calls GetDefaultGeneric<T> by reflection, which yields null for reference types and
            // a boxed zero value for value types, e.g. 0 for int or false for bool.
            // GetRuntimeMethod finds only public methods, so GetDefaultGeneric must stay public.
            return typeof(TypeExtensions)
                .GetRuntimeMethod(nameof(GetDefaultGeneric), Type.EmptyTypes)
                .MakeGenericMethod(t)
                .Invoke(null, null);
        }

        public static T GetDefaultGeneric<T>()
        {
            return default(T);
        }

        public static Boolean IsCollection(this Type type)
        {
            // Matches on the interface name "IEnumerable`1". The Name check catches IEnumerable<T>
            // itself, since GetInterface does not return the type it is called on. String is
            // excluded even though it implements IEnumerable<char>.
            String genCollectionName = typeof(IEnumerable<>).Name;

            return (type.Name == genCollectionName ||
                type.GetInterface(typeof(IEnumerable<>).Name) != null ||
                type.IsArray) && type != typeof(String);
        }

        /// <summary>
        /// The Underlying type - basically the actual data type for both nullable and non nullable
        /// data types
        /// </summary>
        /// <param name="type">The <see cref="Type"/> thats exposed for both nullable and regular types</param>
        /// <returns>The actual underlying data type of the nullable or regular type</returns>
        public static Type GetUnderlyingType(this Type type)
        {
            // Only Nullable<T> is unwrapped; every other type is returned as it is.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == _nullableType)
            {
                return Nullable.GetUnderlyingType(type);
            }
            return type;
        }


        #region MemberInfo Extensions
        /// <summary>
        /// Returns true if the given member has a null or default value
        /// </summary>
        /// <param name="info"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNullOrDefault(this IMemberInfo info, object value)
        {
            // for references/nullable types return true if null
            // 0 for int
            // false for bool
            // Guid.Empty
            // DateTime.MinValue
            object defaultValue = info.MemberType.GetDefault();

            // Both values are compared as boxed objects, so a boxed int 0 equals the default of an
            // int member.
            return Zalsatix.PDFFlow.Models.Content.StyleExtensions.IsNull(value) || EqualityComparer<Object>.Default.Equals(value, defaultValue);
        }
        #endregion

        #region Value Conversions
        /// <summary>
        /// Returns an object value that is fixed based on input data type
        /// Specifically handles int, bool, enum and nullable types
        /// </summary>
        /// <param name="desiredType"></param>
        /// <param name="valueType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Object CoerceValue(this Type desiredType, Type valueType, object value)
        {
            // Identical types return the same value without any conversion.
            if (desiredType == valueType)
                return value;

            if (desiredType.IsGenericType && desiredType.GetGenericTypeDefinition() == _nullableType)
            {
                if (value == null)
                    return null;
                // An empty string assigned to a Nullable target becomes null rather than reaching
                // the parse steps below.
                if (valueType == _stringType && System.Convert.ToString(value) == String.Empty)
                    return null;
            }

            // Force it back to its actual type in case it's Nullable
            desiredType = desiredType.GetUnderlyingType();

            // A null or empty string for a primitive or decimal target gives the target type's
            // zero value, e.g. 0d for double or false for bool.
            if ((desiredType.IsPrimitive || desiredType == typeof(Decimal)) &&
                 (valueType == _stringType && String.IsNullOrEmpty((String)value)))
                return desiredType.GetDefault();

            if (value == null)
                return null;

            // Guid values are parsed from their string form
            if (desiredType == typeof(Guid))
                return new Guid(value.ToString());

            // Enum names are parsed case-insensitively, so "red" matches Red.
            if (desiredType.IsEnum && valueType == _stringType) // conversion      
                return Enum.Parse(desiredType, value.ToString(), true);
            // Integer values are taken as the enum's underlying number.
            if (desiredType.IsEnum)
                return Enum.ToObject(desiredType, value);

            // byte[] and string convert through Base64 in both directions.
            if (desiredType.IsArray && desiredType == _byteArrayType &&
                valueType == _stringType)
                return Convert.FromBase64String((string)value);
            if (valueType.IsArray && valueType == _byteArrayType &&
                desiredType == _stringType)
                return Convert.ToBase64String((Byte[])value);

            if (desiredType == _stringType)
                return value.ToString();

            // Uses the current thread's culture, so "1,5" or "1.5" parses depending on the culture
            // in effect.
            return Convert.ChangeType(value, desiredType, System.Threading.Thread.CurrentThread.CurrentCulture);
        }


        private static readonly Type[] _simpletypes =
        {
            typeof(System.Enum), typeof(Boolean), typeof(Int32), typeof(Byte), typeof(Single), typeof(Decimal),
            typeof(string), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(Guid)
        };
        #endregion


    }

}
