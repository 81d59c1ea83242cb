/*
 * Text direction. LeftToRight is zero and therefore the default.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum TextDirection
	{
		LeftToRight,
		RightToLeft
	}
}
