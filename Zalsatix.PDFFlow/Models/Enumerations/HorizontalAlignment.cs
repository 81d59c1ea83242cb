/*
 * Horizontal alignment. Left is zero and therefore the default value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum HorizontalAlignment
	{
		Left,
		Right,
		Center
	}
}
