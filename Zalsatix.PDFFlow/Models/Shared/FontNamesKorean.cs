/*
 * Korean font name string constants. The trailing comments give the native names.
 */
namespace Zalsatix.PDFFlow.Models.Shared
{
    public static class FontNamesKorean
	{
		public const string Batang = "Batang";
		public const string Dotum = "Dotum";
		public const string BatangChe = "BatangChe";
		public const string DotumChe = "DotumChe";
	//바탕
	//돋움
	//바탕체	
	//돋움체	
	}
}
