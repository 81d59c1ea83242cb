/*
 * Font name string constant for Traditional Chinese text.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
	public static class FontNamesChineseTraditional
	{
		public const string MingLiU = "MingLiU";
	}
}
