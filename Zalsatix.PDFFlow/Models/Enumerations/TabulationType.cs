/*
 * Tab stop alignment: left, right or center. Left is the default.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum TabulationType
	{
		Left,
		Right,
		Center
	}
}
