/*
 * Carries out the drawing, text, image and link calls for one libharu page. It keeps the document,
 * the page and that page's height, which it uses to turn top-left coordinates into PDF ones, plus
 * an image cache supplied by the caller. It also keeps the current font, size and encoding.
 * Font-taking members replace these, and ShowText and the font-less TextWidth read them. UseFont
 * resolves fonts and consults per-document registries, so CJK fonts and font files are registered
 * with libharu only once. GetTextEncoding turns libharu encoding names into .NET encodings so that
 * measured and shown bytes agree. Rectangle and border drawing wrap their colour, width and dash
 * changes in a save and restore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using HPdf;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Core;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Rendering.Native
{
    /// <summary>
    /// Graphics of one libharu page. Envelopes are given with the origin at the top-left corner of
    /// the page and are flipped here to PDF coordinates; the Haru line, text positions and URI
    /// links are already in PDF coordinates. Fonts are resolved per call, so any member that takes
    /// a font also makes it the current one for TextWidth without a font.
    /// </summary>
    internal class LibharuGraphics : Graphics
    {
        /// <summary>
        /// Used when a Font has no name. StandardStyledName then turns it into Helvetica or one of
        /// its bold or oblique forms.
        /// </summary>
        private const string DefaultFontName = FontNames.Helvetica;
        /// <summary>
        /// The encoding in effect before any font is used. Standard fonts also fall back to it when
        /// no encoding, or UTF-8, is asked for.
        /// </summary>
        private const string DefaultEncoding = EncodingNames.WinAnsiEncoding;

        /// <summary>
        /// The CJK lists are compared against a font's base name, the part before a comma. Each
        /// array instance also serves as the key that records its language as enabled, so the same
        /// instances must be used every time.
        /// </summary>
        private static readonly string[] JapaneseFonts =
            { FontNamesJapanese.MS_Mincho, FontNamesJapanese.MS_Gothic, FontNamesJapanese.MS_PMincho, FontNamesJapanese.MS_PGothic };
        private static readonly string[] KoreanFonts =
            { FontNamesKorean.Batang, FontNamesKorean.Dotum, FontNamesKorean.BatangChe, FontNamesKorean.DotumChe };
        private static readonly string[] ChineseSimplifiedFonts = { FontNamesChineseSimplified.SimSun, FontNamesChineseSimplified.SimHei };
        private static readonly string[] ChineseTraditionalFonts = { FontNamesChineseTraditional.MingLiU };

        private readonly HPdfDoc _doc;
        private readonly HPdfPage _page;
        private readonly uint _pageNumber;
        /// <summary>
        /// Read once here. Every top-left envelope and y value is flipped as height minus y: on a
        /// page 842 high, y 100 becomes 742.
        /// </summary>
        private readonly float _pageHeight;
        /// <summary>
        /// Supplied by the caller and keyed either by file path or by the hex SHA-256 of the image
        /// bytes. Any graphics object given the same dictionary reuses the images already loaded
        /// into the document.
        /// </summary>
        private readonly Dictionary<string, HPdfImage> _imageCache;

        /// <summary>
        /// Null until the first font-taking call. TextWidth without a font throws while it is still
        /// null.
        /// </summary>
        private HPdfFont _currentFont;
        /// <summary>
        /// Scales every metric. Set by SetFont, or by UseFont when the font's size is not NaN.
        /// </summary>
        private float _currentFontSize;
        private string _currentEncoding = DefaultEncoding;

        public LibharuGraphics(HPdfDoc doc, uint page, Dictionary<string, HPdfImage> imageCache)
        {
            _doc = doc;
            _pageNumber = page;
            // The page argument is 1-based while libharu indexes from 0, so page 1 is index 0.
            _page = doc.GetPageByIndex(page - 1);
            _pageHeight = _page.GetHeight();
            _imageCache = imageCache;
        }

        /// <summary>
        /// The document the graphics belongs to; it holds the font overrides.
        /// </summary>
        internal LibharuDocument HaruNativeDocument { get; set; }

        #region Shapes and colours

        public override void DrawRectangle(Envelope rectangle, Color color)
        {
            // The converted envelope feeds libharu's Rectangle, which takes the lower-left corner
            // and the size.
            var r = rectangle.GetHaruOffset(_pageHeight);
            // The save and restore keep this stroke colour from leaking into later drawing.
            _page.GSave();
            SetStrokeColor(color);
            _page.Rectangle(r.Left, r.Top, r.Width, r.Height);
            _page.Stroke();
            _page.GRestore();
        }

        public override void FillRectangle(Envelope rectangle, Color color)
        {
            // Transparent fills paint nothing at all. Other colours are painted opaque, because
            // only red, green and blue reach libharu.
            if (color.IsTransparent)
                return;
            var r = rectangle.GetHaruOffset(_pageHeight);
            _page.GSave();
            SetFillColor(color);
            _page.Rectangle(r.Left, r.Top, r.Width, r.Height);
            _page.Fill();
            _page.GRestore();
        }

        /// <summary>
        /// Forwards a transformation matrix to the page. It applies to later drawing until the
        /// surrounding saved state is restored.
        /// </summary>
        internal override void Concat(float a, float b, float c, float d, float x, float y) => _page.Concat(a, b, c, d, x, y);

        /// <summary>
        /// Dashes and dots scale with the width; a double stroke is drawn by the callers as two
        /// solid lines.
        /// </summary>
        public override void SetStroke(Stroke stroke, Color color, float width = 0)
        {
            SetStrokeColor(color);
            // A zero or negative width leaves the page's current line width in place.
            if (width > 0)
                SetLineWidth(width);
            // The dash unit is the width rounded, never below 1. Width 2 gives dashes of 6 on and
            // 6 off, and dots of 2 on and 4 off. Widths 0 and 0.3 both use unit 1.
            var unit = (ushort)Math.Max(1, Math.Round(width));
            switch (stroke)
            {
                case Stroke.Dashed:
                    _page.SetDash(new[] { (ushort)(3 * unit), (ushort)(3 * unit) }, 0);
                    break;
                case Stroke.Dotted:
                    _page.SetDash(new[] { unit, (ushort)(2 * unit) }, 0);
                    break;
                default:
                    // Solid, double and every other stroke clear the dash pattern, so an earlier
                    // dash does not carry over.
                    _page.SetDash(null, 0);
                    break;
            }
        }

        public override void SetStrokeColor(Color color)
        {
            // The fourth value is discarded, so no alpha reaches the page.
            var (r, g, b, _) = color.ToFloatValues();
            _page.SetRGBStroke(r, g, b);
        }

        public override void SetFillColor(Color color)
        {
            var (r, g, b, _) = color.ToFloatValues();
            _page.SetRGBFill(r, g, b);
        }

        public override void SetLineWidth(float width) => _page.SetLineWidth(width);

        public override void DrawHaruLine(float x, float y, float toX, float toY)
        {
            _page.MoveTo(x, y);
            _page.LineTo(toX, toY);
            _page.Stroke();
        }

        /// <summary>
        /// Takes top-left coordinates and flips both y values before drawing.
        /// </summary>
        public override void DrawLine(float x, float y, float toX, float toY) =>
            DrawHaruLine(x, _pageHeight - y, toX, _pageHeight - toY);

        /// <summary>
        /// Draws each side that has a width, a stroke and a colour, centred on the envelope's edge.
        /// </summary>
        internal override void DrawBorder(Envelope bounds, Border border, params BorderType[] excludeBorders)
        {
            // Sides run from corner to corner, so neighbouring sides meet at the corners.
            float left = bounds.Left, top = bounds.Top, right = bounds.Right, bottom = bounds.Bottom;
            _page.GSave();
            // Sides listed in excludeBorders are skipped; with none given, all four are drawn.
            if (!excludeBorders.Contains(BorderType.Top))
                DrawBorderSide(border.Top, left, top, right, top, false);
            if (!excludeBorders.Contains(BorderType.Bottom))
                DrawBorderSide(border.Bottom, left, bottom, right, bottom, false);
            if (!excludeBorders.Contains(BorderType.Left))
                DrawBorderSide(border.Left, left, top, left, bottom, true);
            if (!excludeBorders.Contains(BorderType.Right))
                DrawBorderSide(border.Right, right, top, right, bottom, true);
            _page.GRestore();
        }

        private void DrawBorderSide(BorderSide side, float x, float y, float toX, float toY, bool vertical)
        {
            // A side missing its width, stroke or colour draws nothing. So does a side with
            // Stroke.None or a transparent colour.
            if (side.LineWidth == null || side.Stroke == null || side.Stroke == Stroke.None || side.Color == null || side.Color.Value.IsTransparent)
                return;
            float lineWidth = side.LineWidth.Value;
            // NaN and non-positive widths are rejected here, so SetStroke only receives positive
            // widths from borders.
            if (float.IsNaN(lineWidth) || lineWidth <= 0)
                return;
            SetStroke(side.Stroke.Value, side.Color.Value, lineWidth);
            if (side.Stroke != Stroke.Double)
            {
                DrawLine(x, y, toX, toY);
                return;
            }
            // The two lines of a double stroke lie a line and a half apart, inside the side's
            // total width of 2.5 lines.
            var shift = 0.75f * lineWidth;
            // For a vertical side the two lines are offset sideways, for a horizontal side up and
            // down. With width 2 the shift is 1.5, giving lines at y − 1.5 and y + 1.5.
            var dx = vertical ? shift : 0;
            var dy = vertical ? 0 : shift;
            DrawLine(x - dx, y - dy, toX - dx, toY - dy);
            DrawLine(x + dx, y + dy, toX + dx, toY + dy);
        }

        /// <summary>
        /// Moves the path point in PDF coordinates without flipping.
        /// </summary>
        public override void MoveTo(float x, float y) => _page.MoveTo(x, y);

        #endregion

        #region Images

        /// <summary>
        /// Both overloads go through the cache first, so repeated draws of the same path or bytes
        /// reuse one libharu image.
        /// </summary>
        public override void DrawImage(byte[] imageData, Envelope imageRectangle) =>
            DrawImageNative(LoadImage(imageData).ImageObject, imageRectangle);

        public override void DrawImage(string path, Envelope imageRectangle) =>
            DrawImageNative(LoadImage(path).ImageObject, imageRectangle);

        public override void DrawImageNative(object nativeImageObject, Envelope imageRectangle)
        {
            // The image is stretched to the envelope's width and height, whatever its own size.
            var r = imageRectangle.GetHaruOffset(_pageHeight);
            _page.DrawImage((HPdfImage)nativeImageObject, r.Left, r.Top, r.Width, r.Height);
        }

        public override ImageInfo LoadImage(string path)
        {
            if (!_imageCache.TryGetValue(path, out var image))
            {
                // Only the leading signature decides the format. A PNG signature loads as PNG;
                // anything else goes to the JPEG loader.
                image = IsPng(ReadHeader(path)) ? _doc.LoadPngImageFromFile(path) : _doc.LoadJpegImageFromFile(path);
                _imageCache[path] = image;
            }
            return ToImageInfo(image);
        }

        public override ImageInfo LoadImage(byte[] data)
        {
            // Keyed by content, so equal byte arrays from different sources share one image.
            var key = Convert.ToHexString(SHA256.HashData(data));
            if (!_imageCache.TryGetValue(key, out var image))
            {
                image = IsPng(data) ? _doc.LoadPngImageFromMem(data) : _doc.LoadJpegImageFromMem(data);
                _imageCache[key] = image;
            }
            return ToImageInfo(image);
        }

        private static ImageInfo ToImageInfo(HPdfImage image) =>
            new ImageInfo { Width = image.GetWidth(), Height = image.GetHeight(), ImageObject = image };

        private static byte[] ReadHeader(string path)
        {
            var header = new byte[8];
            // Reads at most eight bytes. A shorter file leaves the rest of the buffer zero, and
            // IsPng needs only four.
            using (var stream = File.OpenRead(path))
                stream.ReadExactly(header, 0, (int)Math.Min(header.Length, stream.Length));
            return header;
        }

        private static bool IsPng(byte[] data) =>
            data.Length >= 4 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47;

        #endregion

        #region Text

        public override int MeasureText(string text, Font font, float width, INativeDocument nativeDoc, bool wordWrap = false)
        {
            // The measured width is discarded; only the count of characters that fit is returned.
            var realWidth = 0f;
            return MeasureText(text, font, width, wordWrap, ref realWidth, nativeDoc);
        }

        /// <summary>
        /// libharu counts bytes of the encoded text; the count is turned back into characters.
        /// </summary>
        public override int MeasureText(string text, Font font, float width, bool wordWrap, ref float realWidth, INativeDocument nativeDoc)
        {
            // Null or empty text fits as zero characters, and in that case the font is not made
            // current.
            if (string.IsNullOrEmpty(text))
                return 0;
            UseFont(font, nativeDoc);
            var encoding = GetTextEncoding(_currentEncoding);
            var bytes = encoding.GetBytes(text);
            var count = (int)_currentFont.MeasureText(bytes, width, _currentFontSize, 0, 0, wordWrap, ref realWidth);
            // libharu returns a byte count, which multi-byte encodings map back to characters. In
            // UTF-8, "aé" is three bytes, so a count of 3 returns 2 characters.
            return encoding.IsSingleByte ? count : encoding.GetCharCount(bytes, 0, count);
        }

        public override float TextWidth(string text, Font font, INativeDocument nativeDoc, float wordSpacing = 0)
        {
            UseFont(font, nativeDoc);
            return CurrentTextWidth(text, wordSpacing);
        }

        /// <summary>
        /// Measures with the font this graphics used last.
        /// </summary>
        public override float TextWidth(string text, INativeDocument nativeDoc)
        {
            // This overload relies on an earlier font-taking call on this same graphics object.
            if (_currentFont == null)
                throw new InvalidOperationException("No font has been used on this page's graphics yet.");
            return CurrentTextWidth(text, 0);
        }

        private float CurrentTextWidth(string text, float wordSpacing)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            var width = _currentFont.TextWidth(GetTextEncoding(_currentEncoding).GetBytes(text));
            // libharu widths are in thousandths of the font size, so 500 units at size 12 make 6
            // points. Each space then adds wordSpacing: two spaces at 1.5 add 3.
            return width.width * _currentFontSize / 1000f + width.numspace * wordSpacing;
        }

        public override int GetFontAscent(Font font, INativeDocument nativeDoc)
        {
            UseFont(font, nativeDoc);
            // Ascent and descent are truncated toward zero to whole points.
            return (int)(_currentFont.GetAscent() * _currentFontSize / 1000f);
        }

        public override int GetFontDescent(Font font, INativeDocument nativeDoc)
        {
            UseFont(font, nativeDoc);
            return (int)(_currentFont.GetDescent() * _currentFontSize / 1000f);
        }

        public override float GetFontXHeight(Font font, INativeDocument nativeDoc)
        {
            UseFont(font, nativeDoc);
            // Unlike ascent and descent, the x-height stays fractional.
            return _currentFont.GetXHeight() * _currentFontSize / 1000f;
        }

        /// <summary>
        /// The font's bounding box at its size: Top is the height above the baseline and Bottom the
        /// (negative) depth below it.
        /// </summary>
        public override Box GetFontBBox(Font font, INativeDocument nativeDoc)
        {
            UseFont(font, nativeDoc);
            var box = _currentFont.GetBBox();
            var scale = _currentFontSize / 1000f;
            // Scaled the same way as widths and passed in Box's left, top, right, bottom order.
            return new Box(box.left * scale, box.top * scale, box.right * scale, box.bottom * scale);
        }

        /// <summary>
        /// The languages whose fonts each native document has made available; libharu refuses to
        /// register them twice, and a process-wide flag would miss a second document.
        /// </summary>
        private static readonly ConditionalWeakTable<HPdfDoc, HashSet<string[]>> EnabledFonts = new ConditionalWeakTable<HPdfDoc, HashSet<string[]>>();

        /// <summary>
        /// Makes libharu's fonts and encodings of a Chinese, Japanese or Korean font available,
        /// once per document.
        /// </summary>
        public override void EnableMultibyteEncodingAndCIDFont(Font font)
        {
            // Only the part before a comma counts, so a styled name such as "name,Bold" enables
            // the same language.
            var name = BaseName(font.Name);
            // One set per libharu document. The table holds its key weakly, so the set goes away
            // with the document.
            var enabled = EnabledFonts.GetOrCreateValue(_doc);
            lock (enabled)
            {
                // Add succeeds only the first time a language's array is added, so each language's
                // font and encoding calls run at most once per document. A non-CJK name changes
                // nothing.
                if (JapaneseFonts.Contains(name) && enabled.Add(JapaneseFonts))
                {
                    _doc.UseJPFonts();
                    _doc.UseJPEncodings();
                }
                else if (KoreanFonts.Contains(name) && enabled.Add(KoreanFonts))
                {
                    _doc.UseKRFonts();
                    _doc.UseKREncodings();
                }
                else if (ChineseSimplifiedFonts.Contains(name) && enabled.Add(ChineseSimplifiedFonts))
                {
                    _doc.UseCNSFonts();
                    _doc.UseCNSEncodings();
                }
                else if (ChineseTraditionalFonts.Contains(name) && enabled.Add(ChineseTraditionalFonts))
                {
                    _doc.UseCNTFonts();
                    _doc.UseCNTEncodings();
                }
            }
        }

        /// <summary>
        /// Applies to spaces in text shown afterwards.
        /// </summary>
        public override void SetWordSpace(float size) => _page.SetWordSpace(size);

        /// <summary>
        /// Text output and MoveTextPosition belong between BeginText and EndText.
        /// </summary>
        public override void BeginText() => _page.BeginText();

        public override void EndText() => _page.EndText();

        public override void MoveTextPosition(float xOffset, float yOffset) => _page.MoveTextPos(xOffset, yOffset);

        /// <summary>
        /// ShowText encodes with the encoding of the most recent font-taking call. Call this after
        /// any measuring done with another font and before ShowText. The size given here replaces
        /// the font's own.
        /// </summary>
        public override void SetFont(Font font, float size, string encodingName, INativeDocument nativeDoc)
        {
            UseFont(font, nativeDoc, encodingName);
            _currentFontSize = size;
            _page.SetFontAndSize(_currentFont, size);
        }

        /// <summary>
        /// Shows the text in the encoding of the current font.
        /// </summary>
        public override void ShowText(string text) => _page.ShowText(GetTextEncoding(_currentEncoding).GetBytes(text));

        /// <summary>
        /// Uses the named encoding rather than the current one, so it has to match the encoding the
        /// page font was set with.
        /// </summary>
        public override void ShowText(string text, string encoding) => _page.ShowText(GetTextEncoding(encoding).GetBytes(text));

        /// <summary>
        /// Resolves the font in libharu and makes it current: first the document's font overrides,
        /// then a font file (loaded once per document), then the standard fonts by their bold and
        /// italic names, or a CJK font with its style suffix.
        /// </summary>
        private void UseFont(Font font, INativeDocument nativeDoc, string encodingName = null)
        {
            // An empty name becomes Helvetica before overrides are looked up, so an override for
            // Helvetica also applies to unnamed fonts.
            var name = string.IsNullOrEmpty(font.Name) ? DefaultFontName : font.Name;
            if (HaruNativeDocument != null && HaruNativeDocument.TryGetFontOverrideName(name, out var overrideName))
                name = overrideName;

            // An explicit encoding argument, as SetFont passes, wins over the font's own.
            var encoding = string.IsNullOrEmpty(encodingName) ? font.EncodingName : encodingName;
            if (!string.IsNullOrEmpty(font.Path))
            {
                // A font path takes precedence over the name and any override. The name libharu
                // returns for the loaded file is used from here on.
                name = LoadFontFile(font.Path, nativeDoc);
                if (string.IsNullOrEmpty(encoding))
                    encoding = EncodingNames.UTF_8;
            }
            else if (IsCjk(BaseName(name)))
            {
                EnableMultibyteEncodingAndCIDFont(font);
                // The styled name is rebuilt from the base name and the font's flags, so any
                // suffix already on the name is replaced.
                name = CjkStyledName(BaseName(name), font);
                if (string.IsNullOrEmpty(encoding))
                    encoding = DefaultCjkEncoding(BaseName(name));
            }
            else if (name == FontNames.Symbol || name == FontNames.ZapfDingbats)
            {
                // Symbol and ZapfDingbats get no encoding name. Their text is then encoded through
                // FontSpecific.
                encoding = null;
            }
            else
            {
                name = StandardStyledName(name, font);
                // Standard fonts replace a missing encoding and UTF-8 alike with WinAnsi.
                if (string.IsNullOrEmpty(encoding) || encoding == EncodingNames.UTF_8)
                    encoding = DefaultEncoding;
            }

            _currentFont = _doc.GetFont(name, encoding);
            // A null encoding is recorded as FontSpecific, which GetTextEncoding maps to Latin-1.
            _currentEncoding = encoding ?? EncodingNames.FontSpecific;
            // A NaN size keeps the previous current size.
            _currentFontSize = float.IsNaN(font.Size) ? _currentFontSize : font.Size;
        }

        private string LoadFontFile(string path, INativeDocument nativeDoc)
        {
            // The registry is static on DocumentBuilder and locked while read and written. Keyed
            // by native document and then by path, it loads each file at most once per document.
            lock (DocumentBuilder._loadedFonts)
            {
                if (!DocumentBuilder._loadedFonts.TryGetValue(nativeDoc, out var fonts))
                    DocumentBuilder._loadedFonts[nativeDoc] = fonts = new Dictionary<string, string>();
                if (!fonts.TryGetValue(path, out var name))
                    fonts[path] = name = (string)nativeDoc.LoadFontFromTtfFile(path, true);
                return name;
            }
        }

        private static string BaseName(string name)
        {
            // A null name gives −1 and is returned unchanged.
            var comma = name?.IndexOf(',') ?? -1;
            return comma < 0 ? name : name.Substring(0, comma);
        }

        private static bool IsCjk(string name) =>
            JapaneseFonts.Contains(name) || KoreanFonts.Contains(name) || ChineseSimplifiedFonts.Contains(name) || ChineseTraditionalFonts.Contains(name);

        private static string CjkStyledName(string name, Font font)
        {
            var italic = font.Italic || font.Oblique;
            // Oblique counts as italic here, since the CJK suffixes only name Italic.
            return font.Bold ? (italic ? name + ",BoldItalic" : name + ",Bold") : (italic ? name + ",Italic" : name);
        }

        /// <summary>
        /// Reached only with a CJK base name. A name in none of the first three lists gets the
        /// Traditional Chinese encoding.
        /// </summary>
        private static string DefaultCjkEncoding(string name) =>
            JapaneseFonts.Contains(name) ? "90ms-RKSJ-H"
            : KoreanFonts.Contains(name) ? EncodingNamesKorean.KSCms_UHC_H
            : ChineseSimplifiedFonts.Contains(name) ? EncodingNamesChineseSimplified.GBK_EUC_H
            : EncodingNamesChineseTraditional.ETen_B5_H;

        /// <summary>
        /// Maps Times, Helvetica and Courier to the standard font of the requested weight and
        /// slant, e.g. Times bold italic to Times-BoldItalic.
        /// </summary>
        private static string StandardStyledName(string name, Font font)
        {
            var slanted = font.Italic || font.Oblique;
            switch (name)
            {
                case FontNames.Times:
                    // Times uses Roman and Italic names; Helvetica and Courier use Oblique. Any
                    // other name comes back unchanged, so its bold and italic flags have no effect
                    // here.
                    return font.Bold ? (slanted ? "Times-BoldItalic" : "Times-Bold") : (slanted ? "Times-Italic" : "Times-Roman");
                case FontNames.Helvetica:
                case FontNames.Courier:
                    return font.Bold ? (slanted ? name + "-BoldOblique" : name + "-Bold") : (slanted ? name + "-Oblique" : name);
                default:
                    return name;
            }
        }

        /// <summary>
        /// The .NET encoding that gives the bytes libharu expects for its encoding name.
        /// </summary>
        private static Encoding GetTextEncoding(string encodingName)
        {
            switch (encodingName)
            {
                // Null, empty, Standard and WinAnsi all encode as code page 1252.
                case null:
                case "":
                case EncodingNames.StandardEncoding:
                case EncodingNames.WinAnsiEncoding:
                    return Encoding.GetEncoding(1252);
                case EncodingNames.FontSpecific:
                    // Latin-1 turns each character up to 0xFF into the single byte of the same
                    // value.
                    return Encoding.Latin1;
                case EncodingNames.MacRomanEncoding:
                    return Encoding.GetEncoding(10000);
                case EncodingNames.UTF_8:
                    return new UTF8Encoding(false);
                case EncodingNamesJapanese.EUC_H:
                    return Encoding.GetEncoding(51932);
                case "90ms-RKSJ-H":
                    return Encoding.GetEncoding(932);
                case EncodingNamesChineseSimplified.GBK_EUC_H:
                    return Encoding.GetEncoding(936);
                case EncodingNamesChineseTraditional.ETen_B5_H:
                    return Encoding.GetEncoding(950);
                case EncodingNamesKorean.KSCms_UHC_H:
                    return Encoding.GetEncoding(949);
            }
            // Falls back by name pattern: "CP1251" gives code page 1251, and "ISO8859-5" becomes
            // "iso-8859-5". Any other name goes to Encoding.GetEncoding as it is, which throws if
            // .NET does not know it.
            if (encodingName.StartsWith("CP", StringComparison.Ordinal) && int.TryParse(encodingName.Substring(2), out var codePage))
                return Encoding.GetEncoding(codePage);
            if (encodingName.StartsWith("ISO8859-", StringComparison.Ordinal))
                return Encoding.GetEncoding("iso-8859-" + encodingName.Substring(8));
            return Encoding.GetEncoding(encodingName);
        }

        #endregion

        #region State, outlines and links

        /// <summary>
        /// Save and restore must be paired. Colours, widths and Concat applied between them are
        /// undone on restore.
        /// </summary>
        public override void SaveState() => _page.GSave();

        public override void RestoreState() => _page.GRestore();

        /// <summary>
        /// Adds a bookmark under parent that opens this page at left and top (top-left
        /// coordinates).
        /// </summary>
        internal override OutlineElement CreateOutlineElement(OutlineElement parent, uint level, float top, float left, string caption)
        {
            caption ??= string.Empty;
            // A caption made only of Latin-1 characters goes as Latin-1 bytes with no encoder. Any
            // other character switches the whole caption to UTF-8 with libharu's UTF-8 encoder.
            var latin = caption.All(c => c <= 0xFF);
            var outline = _doc.CreateOutline(parent?.InnerOutline as HPdfOutline,
                latin ? Encoding.Latin1.GetBytes(caption) : Encoding.UTF8.GetBytes(caption),
                latin ? null : _doc.GetEncoder(EncodingNames.UTF_8));
            // Bookmarks are created expanded.
            outline.SetOpened(true);
            var destination = _page.CreateDestination();
            // The top is flipped and zoom 1 is used: on a page 842 high, top 100 becomes 742.
            destination.SetXYZ(left, _pageHeight - top, 1);
            outline.SetDestination(destination);
            // Every bookmark also sets the document to open with its outline shown.
            _doc.SetPageMode(HPdfPageMode.HPDF_PAGE_MODE_USE_OUTLINE);

            // Keeps the caller's top-left coordinates and the libharu handles, so later bookmarks
            // can use it as a parent and links as a destination.
            return new OutlineElement
            {
                PageNumber = _pageNumber,
                Level = level,
                Top = top,
                Left = left,
                Caption = caption,
                InnerOutline = outline,
                InnerDestination = destination
            };
        }

        /// <summary>
        /// A borderless link over the rectangle (top-left coordinates) to an outline destination.
        /// </summary>
        public override void CreateLinkAnnotation(Envelope rectangle, object destination)
        {
            var r = rectangle.GetHaruOffset(_pageHeight);
            // The converted Top is the lower edge in PDF coordinates, so the rectangle rises from
            // it by the height.
            var rect = new HPdfRect { left = r.Left, bottom = r.Top, right = r.Left + r.Width, top = r.Top + r.Height };
            // A border width of 0 hides the link's frame.
            _page.CreateLinkAnnot(rect, (HPdfDestination)destination).SetBorderStyle(0, 0, 0);
        }

        /// <summary>
        /// A borderless URI link; the rectangle is in PDF coordinates, Top being its upper edge.
        /// </summary>
        public override void CreateUriLink(Envelope rect, string uri)
        {
            // Nothing is flipped here, unlike in CreateLinkAnnotation: Top 700 with Height 20
            // spans 680 to 700.
            var haruRect = new HPdfRect { left = rect.Left, bottom = rect.Top - rect.Height, right = rect.Right, top = rect.Top };
            _page.CreateURILinkAnnot(haruRect, uri).SetBorderStyle(0, 0, 0);
        }

        /// <summary>
        /// The page belongs to the document, so nothing is freed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
