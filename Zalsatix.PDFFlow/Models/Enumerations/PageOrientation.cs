/*
 * Page orientation. Portrait is zero and therefore the default value.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum PageOrientation
	{
		Portrait,
		Landscape
	}
}
