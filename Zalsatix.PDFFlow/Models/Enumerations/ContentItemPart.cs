/*
 * Which part of a content item is meant: all of it, or its beginning, middle or end.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
    internal enum ContentItemPart
    {
        All,
        Beginning,
        Middle,
        End
    }
}
