/*
 * Fluent setter contract for block options: margins, alignment, page breaking, keep-with-next,
 * borders and background color. Every method returns IBuilderSetter, so calls can be chained on
 * one object.
 */
using System;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Internal
{
    internal interface IBuilderSetter
    {
        IBuilderSetter SetMargins(float margins);
        IBuilderSetter SetMargins(float left, float top, float right, float bottom);
        IBuilderSetter SetMarginLeft(float value);
        IBuilderSetter SetMarginTop(float value);
        IBuilderSetter SetMarginRight(float value);
        IBuilderSetter SetMarginBottom(float value);
        IBuilderSetter SetAlignment(HorizontalAlignment alignment);
        IBuilderSetter SetPageBreak(PageBreak pageBreak);
        IBuilderSetter SetKeepWithNext(bool togetherWithNext);
        /// <summary>
        /// A border can be set through a BorderBuilder callback or directly from stroke, color and
        /// width. The stroke, color and width setters that follow each change one aspect.
        /// </summary>
        IBuilderSetter SetBorder(Action<BorderBuilder> borderConfigure);
        IBuilderSetter SetBorder(Stroke strokeStyle, Color color, float width);
        IBuilderSetter SetBorderStroke(Stroke strokeStyle);
        IBuilderSetter SetBorderColor(Color color);
        IBuilderSetter SetBorderWidth(float width);
        IBuilderSetter SetBackColor(Color color);
    }
}
