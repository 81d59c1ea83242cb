using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// The style values of a line; formatting properties name them through NameOfStyleProperty.
    /// </summary>
    internal interface ILine
    {
        Stroke LineStroke { get; }
        Color LineColor { get; }
        XUnit LineWidth { get; }
        XUnit LineLength { get; }
    }
}
