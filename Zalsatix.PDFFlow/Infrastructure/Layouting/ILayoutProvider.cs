/*
 * Maps a layoutee's runtime Type to the layouter that positions items of that type.
 */
using System;
using Zalsatix.PDFFlow.Models.Document;

namespace Zalsatix.PDFFlow.Infrastructure.Layouting
{
    internal interface ILayoutProvider
    {
        ILayouter GetLayouter(Type layouteeType);
    }
}
