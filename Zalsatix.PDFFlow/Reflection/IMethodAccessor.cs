/*
 * Wraps a reflected method with its name and an untyped Invoke that takes params arguments.
 */
using System.Reflection;

namespace Zalsatix.PDFFlow.Reflection
{
    internal interface IMethodAccessor
    {
        MethodInfo MethodInfo { get; }
        string Name { get; }
        object Invoke(object instance, params object[] arguments);
    }
}
