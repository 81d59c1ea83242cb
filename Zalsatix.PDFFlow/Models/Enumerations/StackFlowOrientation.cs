/*
 * Direction in which stacked items flow: horizontal or vertical.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	internal enum StackFlowOrientation
    {
		Horizontal,
		Vertical
	}
}
