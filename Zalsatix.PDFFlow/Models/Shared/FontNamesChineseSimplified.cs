/*
 * Font name string constants for Simplified Chinese text.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
	public static class FontNamesChineseSimplified
	{
		public const string SimSun = "SimSun";
		public const string SimHei = "SimHei";
	}
}
