using System;
using System.Reflection;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Reflection;

namespace Zalsatix.PDFFlow.Utils
{
    internal static class StyleUtils
    {
        private const BindingFlags PublicInstance = BindingFlags.Instance | BindingFlags.Public;

        /// <summary>
        /// Gives a copy of the user-defined formatting in which every settable property the user
        /// left unset (null, NaN, None or the type's default) takes the style's value. A property
        /// takes the style property of the name its NameOfStyleProperty attribute gives, else of
        /// its own name, else of its name prefixed with "Paragraph"; properties with no style
        /// counterpart keep their value.
        /// </summary>
        public static T GenerateFinalFormattingFromStyleAndUserDefinedValues<T>(NewStyle style, T userDefined)
        {
            T result = Clone(userDefined);
            if (style == null || result == null)
                return result;
            foreach (IMemberAccessor property in typeof(T).CreateAccessor().GetProperties(PublicInstance))
            {
                if (!property.HasGetter || !property.HasSetter || !property.IsNullOrDefault(property.GetValue(result)))
                    continue;
                PropertyInfo source = FindStyleProperty(property.MemberInfo);
                if (source == null)
                    continue;
                object value = source.GetValue(style);
                Type target = property.MemberType.GetUnderlyingType();
                if (value != null && !target.IsInstanceOfType(value))
                    value = property.MemberType.CoerceValue(source.PropertyType, value);
                property.SetValue(result, value);
            }
            return result;
        }

        private static PropertyInfo FindStyleProperty(MemberInfo property)
        {
            string name = property.GetCustomAttribute<NameOfStylePropertyAttribute>()?.StyleProperty ?? property.Name;
            return typeof(NewStyle).GetProperty(name, PublicInstance)
                ?? typeof(NewStyle).GetProperty("Paragraph" + name, PublicInstance);
        }

        /// <summary>
        /// A deep copy, so changes to the copy do not reach the original.
        /// </summary>
        public static T Clone<T>(T value) => ObjectCopier.Clone(value);
    }
}
