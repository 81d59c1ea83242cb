/*
 * Lets an object report whether it is null or holds a value.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    internal interface INull
    {
        bool IsNull();
        bool HasValue();
    }
}
