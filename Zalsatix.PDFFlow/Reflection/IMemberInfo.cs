/*
 * Describes a reflected member: its type, MemberInfo and name, and whether it has a getter and a
 * setter.
 */
using System;
using System.Reflection;

namespace Zalsatix.PDFFlow.Reflection
{
    internal interface IMemberInfo
    {
        Type MemberType { get; }
        MemberInfo MemberInfo { get; }
        string Name { get; }
        bool HasGetter { get; }
        bool HasSetter { get; }
    }
}
