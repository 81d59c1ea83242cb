/*
 * Maps a built field element model back to the fluent builder for its concrete type. FromElement
 * checks the element against six field kinds in turn and passes it to that kind's own conversion
 * method.
 */
using System;
using JetBrains.Annotations;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Fields;

namespace Zalsatix.PDFFlow.Builder
{
    internal abstract class FieldTextElementBuilder : FormattedTextElementBuilder
    {
        [PublicAPI]
        internal static FieldTextElementBuilder FromElement (FieldTextElement element)
        {
            if (element is Date d)
                return DateBuilder.FromDate (d);
            if (element is Url u)
                return UrlBuilder.FromUrl (u);
            if (element is PageNumber p)
                return PageNumberBuilder.FromPageNumber (p);
            if (element is PageCount c)
                return PageCountBuilder.FromPageCount (c);
            if (element is Annotation a)
                return AnnotationBuilder.FromAnnotation (a);
            if (element is FootNote n)
                return FootNoteBuilder.FromFootNote (n);
            // Any other FieldTextElement subtype ends here. A null element matches none of the
            // checks and throws NullReferenceException at GetType.
            throw new NotImplementedException ($"Element of type {element.GetType ().Name} is not supported");
        }
    }
}
