/*
 * Delegate shapes for constructing, getting, setting and invoking members. Targets, values and
 * results are all typed as object.
 */
namespace Zalsatix.PDFFlow.Reflection
{
    internal delegate object LateBoundConstructor();
    internal delegate object LateBoundGet(object target);
    internal delegate void LateBoundSet(object target, object value);
    internal delegate object LateBoundMethod(object target, object[] arguments);
}
