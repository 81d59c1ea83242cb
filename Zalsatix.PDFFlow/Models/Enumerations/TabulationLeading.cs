/*
 * Tab fill styles. None, the zero value, is the default.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum TabulationLeading
    {
		None,
		DotBottom,
		DotCenter,
		BottomLine
	}
}
