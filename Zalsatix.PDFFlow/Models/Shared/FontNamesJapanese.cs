namespace Zalsatix.PDFFlow.Models.Shared
{
	public static class FontNamesJapanese
	{
		/// <summary>
		/// Constants hold Latin names; the comments below give the native names.
		/// </summary>
		public const string MS_Mincho = "MS-Mincho";
		public const string MS_Gothic = "MS-Gothic";
		public const string MS_PMincho = "MS-PMincho";
		public const string MS_PGothic = "MS-PGothic";
		//MS 明朝
		//MS ゴシック
		//MS P明朝	
		//MS Pゴシック	
	}
}
