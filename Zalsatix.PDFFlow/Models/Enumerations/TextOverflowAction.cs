/*
 * Text overflow handling. Truncate is the zero, default value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum TextOverflowAction
	{
		Truncate,
		Ellipsis,
		Throw
	}
}
