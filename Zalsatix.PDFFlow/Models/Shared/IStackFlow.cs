using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Models.Shared
{
    /// <summary>
    /// The style values of a stack flow; formatting properties name them through
    /// NameOfStyleProperty.
    /// </summary>
    internal interface IStackFlow
    {
        XUnit StackFlowWidth { get; }
        XUnit StackFlowHeight { get; }
        StackFlowOrientation? StackFlowOrientation { get; }
        XUnit StackFlowSpacingLeft { get; }
        XUnit StackFlowSpacingTop { get; }
        XUnit StackFlowSpacingRight { get; }
        XUnit StackFlowSpacingBottom { get; }
    }
}
