/*
 * Reflected member that can read and write values on an instance.
 */
namespace Zalsatix.PDFFlow.Reflection
{
    internal interface IMemberAccessor : IMemberInfo
    {
        object GetValue(object instance);
        void SetValue(object instance, object value);
    }
}
