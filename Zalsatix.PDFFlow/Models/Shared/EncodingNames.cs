namespace Zalsatix.PDFFlow.Models.Shared
{ 
    /// <summary>
    /// Character encoding names for the Unicode and Latin languages and character sets.
    /// </summary>
    public static class EncodingNames
	{
		/// <summary>
		/// The values are used as encoding names, so the spelling must stay exact; C# identifiers
		/// use underscores where a value has a hyphen.
		/// </summary>
		public const string StandardEncoding = "StandardEncoding";
		public const string MacRomanEncoding = "MacRomanEncoding";
		public const string WinAnsiEncoding = "WinAnsiEncoding";
		public const string FontSpecific = "FontSpecific";
		public const string ISO8859_2 = "ISO8859-2";
		public const string ISO8859_3 = "ISO8859-3";
		public const string ISO8859_4 = "ISO8859-4";
		public const string ISO8859_5 = "ISO8859-5";
		public const string ISO8859_6 = "ISO8859-6";
		public const string ISO8859_7 = "ISO8859-7";
		public const string ISO8859_8 = "ISO8859-8";
		public const string ISO8859_9 = "ISO8859-9";
		public const string ISO8859_13 = "ISO8859-13";
		public const string ISO8859_15 = "ISO8859-15";
		public const string CP1250 = "CP1250";
		public const string CP1251 = "CP1251";
		public const string CP1252 = "CP1252";
		public const string CP1253 = "CP1253";
		public const string CP1254 = "CP1254";
		public const string CP1255 = "CP1255";
		public const string CP1256 = "CP1256";
		public const string CP1257 = "CP1257";
		public const string CP1258 = "CP1258";
		public const string KOI8_R = "KOI8-R";
		/// <summary>
		/// The only Unicode entry among these single-name encodings.
		/// </summary>
		public const string UTF_8 = "UTF-8";
	}

    /// <summary>
    /// A names of character encoding for the Simplifyed Chinese language.
    /// </summary>
    public static class EncodingNamesChineseSimplified
	{
		/// <summary>
		/// Double-byte compatible with the GB-EUC-H encoding of Simplified Chinese language.
		/// </summary>
		public const string GBK_EUC_H = "GBK-EUC-H";
	}

    /// <summary>
    /// A names of character encoding for the Traditional Chinese language.
    /// </summary>
    public static class EncodingNamesChineseTraditional
	{
		/// <summary>
		/// Double-byte compatible with the B5-H encoding of Traditional Chinese language.
		/// </summary>
		public const string ETen_B5_H = "ETen-B5-H";
    }

    /// <summary>
    /// A names of character encoding for the Japanese language.
    /// </summary>
    public static class EncodingNamesJapanese
	{
		/// <summary>
		/// JIS X0208
		/// </summary>
		public const string EUC_H = "EUC-H";
	}

    /// <summary>
    /// A names of character encoding for the Korean language.
    /// </summary>
    public static class EncodingNamesKorean
    {
		/// <summary>
		/// Double-byte compatible with the KSC-EUC-H encoding of Korean language.
		/// </summary>
        public const string KSCms_UHC_H = "KSCms-UHC-H";
    }
}
