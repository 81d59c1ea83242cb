using System;

namespace Zalsatix.PDFFlow.Utils
{
    /// <summary>
    /// Names the style property a formatting property takes its value from, where the two names
    /// differ.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class NameOfStylePropertyAttribute : Attribute
    {
        public NameOfStylePropertyAttribute(string styleProperty)
        {
            StyleProperty = styleProperty;
        }

        public string StyleProperty { get; }
    }
}
