using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zalsatix.PDFFlow.Reflection
{
    /// <summary>
    /// Gives the member accessors of one type.
    /// </summary>
    internal sealed class TypeAccessor
    {
        private readonly Type _type;

        public TypeAccessor(Type type)
        {
            _type = type ?? throw new ArgumentNullException(nameof(type));
        }

        /// <summary>
        /// Accessors of the type's properties matching the binding flags, indexers left out, in
        /// declaration order.
        /// </summary>
        public IEnumerable<IMemberAccessor> GetProperties(BindingFlags flags) =>
            _type.GetProperties(flags)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => (IMemberAccessor)new PropertyAccessor(p));

        private sealed class PropertyAccessor : IMemberAccessor
        {
            private readonly PropertyInfo _property;

            public PropertyAccessor(PropertyInfo property)
            {
                _property = property;
            }

            public Type MemberType => _property.PropertyType;
            public MemberInfo MemberInfo => _property;
            public string Name => _property.Name;
            public bool HasGetter => _property.GetGetMethod(true) != null;
            public bool HasSetter => _property.GetSetMethod(true) != null;

            public object GetValue(object instance) => _property.GetValue(instance);

            public void SetValue(object instance, object value) => _property.SetValue(instance, value);
        }
    }

    internal static class TypeAccessorExtensions
    {
        /// <summary>
        /// Creates the accessor of the type's members.
        /// </summary>
        public static TypeAccessor CreateAccessor(this Type type) => new TypeAccessor(type);
    }
}
