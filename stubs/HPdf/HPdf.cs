// Stands in for the libharu .NET binding that the library was written against: a thin DllImport
// layer over the system libharu (libhpdf.so, Debian package libhpdf-dev), holding only the calls
// that Zalsatix.PDFFlow makes. A failed call resets the document's error state and throws
// HPdfException; the error callback itself is never allowed to throw across native code.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace HPdf
{
    /// <summary>
    /// libharu error callback. It is called from native code, so it must not throw.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void HPDF_ErrorHandler(nuint error_no, nuint detail_no, IntPtr user_data);

    [StructLayout(LayoutKind.Sequential)]
    public struct HPdfRect
    {
        public float left;
        public float bottom;
        public float right;
        public float top;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct HPdfBox
    {
        public float left;
        public float bottom;
        public float right;
        public float top;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct HPdfTextWidth
    {
        public uint numchars;
        public uint numwords;
        public uint width;
        public uint numspace;
    }

    public enum HPdfPageMode
    {
        HPDF_PAGE_MODE_USE_NONE = 0,
        HPDF_PAGE_MODE_USE_OUTLINE
    }

    /// <summary>
    /// A libharu error turned into a .NET exception; its message gives libharu's codes.
    /// </summary>
    public class HPdfException : Exception
    {
        public HPdfException(ulong error, ulong detail)
            : base($"libharu error 0x{error:X4} (detail {detail}).")
        {
        }
    }

    internal static class Native
    {
        private const string Lib = "hpdf";

        [DllImport(Lib)] internal static extern IntPtr HPDF_New(HPDF_ErrorHandler handler, IntPtr userData);
        [DllImport(Lib)] internal static extern int HPDF_HasDoc(IntPtr pdf);
        [DllImport(Lib)] internal static extern void HPDF_Free(IntPtr pdf);
        [DllImport(Lib)] internal static extern void HPDF_FreeDocAll(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_GetError(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_GetErrorDetail(IntPtr pdf);
        [DllImport(Lib)] internal static extern void HPDF_ResetError(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_SetCompressionMode(IntPtr pdf, uint mode);
        [DllImport(Lib)] internal static extern nuint HPDF_SetPageMode(IntPtr pdf, HPdfPageMode mode);
        [DllImport(Lib)] internal static extern nuint HPDF_UseUTFEncodings(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseJPFonts(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseJPEncodings(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseKRFonts(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseKREncodings(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseCNSFonts(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseCNSEncodings(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseCNTFonts(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_UseCNTEncodings(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_SaveToFile(IntPtr pdf, string fileName);
        [DllImport(Lib)] internal static extern nuint HPDF_SaveToStream(IntPtr pdf);
        [DllImport(Lib)] internal static extern uint HPDF_GetStreamSize(IntPtr pdf);
        [DllImport(Lib)] internal static extern nuint HPDF_ReadFromStream(IntPtr pdf, byte[] buf, ref uint size);
        [DllImport(Lib)] internal static extern nuint HPDF_ResetStream(IntPtr pdf);
        [DllImport(Lib)] internal static extern IntPtr HPDF_LoadTTFontFromFile(IntPtr pdf, string fileName, int embedding);
        [DllImport(Lib)] internal static extern IntPtr HPDF_GetFont(IntPtr pdf, string fontName, string encodingName);
        [DllImport(Lib)] internal static extern IntPtr HPDF_GetEncoder(IntPtr pdf, string encodingName);
        [DllImport(Lib)] internal static extern IntPtr HPDF_AddPage(IntPtr pdf);
        [DllImport(Lib)] internal static extern IntPtr HPDF_GetPageByIndex(IntPtr pdf, uint index);
        [DllImport(Lib)] internal static extern IntPtr HPDF_LoadPngImageFromFile(IntPtr pdf, string fileName);
        [DllImport(Lib)] internal static extern IntPtr HPDF_LoadPngImageFromMem(IntPtr pdf, byte[] buffer, uint size);
        [DllImport(Lib)] internal static extern IntPtr HPDF_LoadJpegImageFromFile(IntPtr pdf, string fileName);
        [DllImport(Lib)] internal static extern IntPtr HPDF_LoadJpegImageFromMem(IntPtr pdf, byte[] buffer, uint size);
        [DllImport(Lib)] internal static extern IntPtr HPDF_CreateOutline(IntPtr pdf, IntPtr parent, byte[] title, IntPtr encoder);

        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetWidth(IntPtr page, float value);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetHeight(IntPtr page, float value);
        [DllImport(Lib)] internal static extern float HPDF_Page_GetHeight(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_Rectangle(IntPtr page, float x, float y, float width, float height);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_Stroke(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_Fill(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetRGBStroke(IntPtr page, float r, float g, float b);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetRGBFill(IntPtr page, float r, float g, float b);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetLineWidth(IntPtr page, float width);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetDash(IntPtr page, ushort[] pattern, uint numParam, uint phase);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_MoveTo(IntPtr page, float x, float y);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_LineTo(IntPtr page, float x, float y);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_Concat(IntPtr page, float a, float b, float c, float d, float x, float y);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_GSave(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_GRestore(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_BeginText(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_EndText(IntPtr page);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_MoveTextPos(IntPtr page, float x, float y);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetFontAndSize(IntPtr page, IntPtr font, float size);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_ShowText(IntPtr page, byte[] text);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_SetWordSpace(IntPtr page, float value);
        [DllImport(Lib)] internal static extern nuint HPDF_Page_DrawImage(IntPtr page, IntPtr image, float x, float y, float width, float height);
        [DllImport(Lib)] internal static extern IntPtr HPDF_Page_CreateDestination(IntPtr page);
        [DllImport(Lib)] internal static extern IntPtr HPDF_Page_CreateLinkAnnot(IntPtr page, HPdfRect rect, IntPtr dst);
        [DllImport(Lib)] internal static extern IntPtr HPDF_Page_CreateURILinkAnnot(IntPtr page, HPdfRect rect, string uri);

        [DllImport(Lib)] internal static extern int HPDF_Font_GetAscent(IntPtr font);
        [DllImport(Lib)] internal static extern int HPDF_Font_GetDescent(IntPtr font);
        [DllImport(Lib)] internal static extern uint HPDF_Font_GetXHeight(IntPtr font);
        [DllImport(Lib)] internal static extern HPdfBox HPDF_Font_GetBBox(IntPtr font);
        [DllImport(Lib)] internal static extern HPdfTextWidth HPDF_Font_TextWidth(IntPtr font, byte[] text, uint len);
        [DllImport(Lib)] internal static extern uint HPDF_Font_MeasureText(IntPtr font, byte[] text, uint len, float width, float fontSize,
            float charSpace, float wordSpace, int wordWrap, out float realWidth);

        [DllImport(Lib)] internal static extern uint HPDF_Image_GetWidth(IntPtr image);
        [DllImport(Lib)] internal static extern uint HPDF_Image_GetHeight(IntPtr image);
        [DllImport(Lib)] internal static extern nuint HPDF_Outline_SetOpened(IntPtr outline, int opened);
        [DllImport(Lib)] internal static extern nuint HPDF_Outline_SetDestination(IntPtr outline, IntPtr dst);
        [DllImport(Lib)] internal static extern nuint HPDF_Destination_SetXYZ(IntPtr dst, float left, float top, float zoom);
        [DllImport(Lib)] internal static extern nuint HPDF_LinkAnnot_SetBorderStyle(IntPtr annot, float width, ushort dashOn, ushort dashOff);
    }

    /// <summary>
    /// A libharu document. Every call that fails throws HPdfException after the document's error
    /// state has been reset, so the document stays usable.
    /// </summary>
    public class HPdfDoc
    {
        public const uint HPDF_OK = 0;
        public const uint HPDF_COMP_ALL = 0x0F;

        // Kept in a field so the garbage collector never frees the callback libharu holds.
        private readonly HPDF_ErrorHandler _errorHandler;
        private readonly IntPtr _handle;

        public HPdfDoc(HPDF_ErrorHandler errorHandler)
        {
            _errorHandler = errorHandler;
            _handle = Native.HPDF_New(errorHandler, IntPtr.Zero);
            if (_handle == IntPtr.Zero)
                throw new HPdfException(0x1015, 0);
        }

        internal IntPtr Handle => _handle;

        internal void Check(nuint status)
        {
            if (status != 0)
                Fail(status);
        }

        internal IntPtr Check(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                Fail(Native.HPDF_GetError(_handle));
            return handle;
        }

        private void Fail(nuint status)
        {
            var detail = Native.HPDF_GetErrorDetail(_handle);
            Native.HPDF_ResetError(_handle);
            throw new HPdfException(status, detail);
        }

        public bool HasDoc() => _handle != IntPtr.Zero && Native.HPDF_HasDoc(_handle) != 0;

        public void SetCompressionMode(uint mode) => Check(Native.HPDF_SetCompressionMode(_handle, mode));

        public void SetPageMode(HPdfPageMode mode) => Check(Native.HPDF_SetPageMode(_handle, mode));

        /// <summary>
        /// Returns libharu's status instead of throwing, so the caller can retry later.
        /// </summary>
        public uint UseUTFEncodings()
        {
            var status = Native.HPDF_UseUTFEncodings(_handle);
            if (status != 0)
                Native.HPDF_ResetError(_handle);
            return (uint)status;
        }

        public void UseJPFonts() => Check(Native.HPDF_UseJPFonts(_handle));
        public void UseJPEncodings() => Check(Native.HPDF_UseJPEncodings(_handle));
        public void UseKRFonts() => Check(Native.HPDF_UseKRFonts(_handle));
        public void UseKREncodings() => Check(Native.HPDF_UseKREncodings(_handle));
        public void UseCNSFonts() => Check(Native.HPDF_UseCNSFonts(_handle));
        public void UseCNSEncodings() => Check(Native.HPDF_UseCNSEncodings(_handle));
        public void UseCNTFonts() => Check(Native.HPDF_UseCNTFonts(_handle));
        public void UseCNTEncodings() => Check(Native.HPDF_UseCNTEncodings(_handle));

        public void SaveToFile(string fileName) => Check(Native.HPDF_SaveToFile(_handle, fileName));

        /// <summary>
        /// Writes the document into libharu's memory stream and copies it to the given stream.
        /// </summary>
        public void SaveToStream(Stream output)
        {
            Check(Native.HPDF_SaveToStream(_handle));
            Check(Native.HPDF_ResetStream(_handle));
            var buffer = new byte[8192];
            var remaining = Native.HPDF_GetStreamSize(_handle);
            while (remaining > 0)
            {
                uint size = (uint)buffer.Length;
                var status = Native.HPDF_ReadFromStream(_handle, buffer, ref size);
                // HPDF_STREAM_EOF (0x1058) comes with the last chunk.
                if (status != 0 && status != 0x1058)
                    Fail(status);
                if (size == 0)
                    break;
                output.Write(buffer, 0, (int)size);
                remaining -= Math.Min(remaining, size);
                if (status == 0x1058)
                    Native.HPDF_ResetError(_handle);
            }
        }

        public void FreeDocAll()
        {
            if (_handle != IntPtr.Zero)
                Native.HPDF_FreeDocAll(_handle);
        }

        /// <summary>
        /// FreeDocAll keeps libharu's document object for a new document, so the object itself is
        /// freed when the wrapper is collected.
        /// </summary>
        ~HPdfDoc()
        {
            if (_handle != IntPtr.Zero)
                Native.HPDF_Free(_handle);
        }

        /// <summary>
        /// Returns the font name libharu gives the loaded font. The string belongs to libharu, so it
        /// is copied, never freed.
        /// </summary>
        public string LoadTTFontFromFile(string fileName, bool embedding)
            => Marshal.PtrToStringAnsi(Check(Native.HPDF_LoadTTFontFromFile(_handle, fileName, embedding ? 1 : 0)));

        public HPdfFont GetFont(string fontName, string encodingName)
            => new HPdfFont(Check(Native.HPDF_GetFont(_handle, fontName, string.IsNullOrEmpty(encodingName) ? null : encodingName)), this);

        public HPdfEncoder GetEncoder(string encodingName)
            => new HPdfEncoder(Check(Native.HPDF_GetEncoder(_handle, encodingName)));

        public HPdfPage AddPage() => new HPdfPage(Check(Native.HPDF_AddPage(_handle)), this);

        public HPdfPage GetPageByIndex(uint index) => new HPdfPage(Check(Native.HPDF_GetPageByIndex(_handle, index)), this);

        public HPdfImage LoadPngImageFromFile(string fileName) => new HPdfImage(Check(Native.HPDF_LoadPngImageFromFile(_handle, fileName)));

        public HPdfImage LoadPngImageFromMem(byte[] data) => new HPdfImage(Check(Native.HPDF_LoadPngImageFromMem(_handle, data, (uint)data.Length)));

        public HPdfImage LoadJpegImageFromFile(string fileName) => new HPdfImage(Check(Native.HPDF_LoadJpegImageFromFile(_handle, fileName)));

        public HPdfImage LoadJpegImageFromMem(byte[] data) => new HPdfImage(Check(Native.HPDF_LoadJpegImageFromMem(_handle, data, (uint)data.Length)));

        /// <summary>
        /// The title is given in the encoder's bytes; a null encoder means the standard encoding.
        /// </summary>
        public HPdfOutline CreateOutline(HPdfOutline parent, byte[] title, HPdfEncoder encoder)
        {
            return new HPdfOutline(Check(Native.HPDF_CreateOutline(_handle, parent?.Handle ?? IntPtr.Zero, ZeroTerminated(title), encoder?.Handle ?? IntPtr.Zero)), this);
        }

        /// <summary>
        /// libharu takes text as a C string: the bytes with a closing zero.
        /// </summary>
        internal static byte[] ZeroTerminated(byte[] text)
        {
            var zeroTerminated = new byte[text.Length + 1];
            Array.Copy(text, zeroTerminated, text.Length);
            return zeroTerminated;
        }
    }

    public class HPdfPage
    {
        private readonly HPdfDoc _doc;

        internal HPdfPage(IntPtr handle, HPdfDoc doc)
        {
            Handle = handle;
            _doc = doc;
        }

        internal IntPtr Handle { get; }

        public void SetWidth(float value) => _doc.Check(Native.HPDF_Page_SetWidth(Handle, value));
        public void SetHeight(float value) => _doc.Check(Native.HPDF_Page_SetHeight(Handle, value));
        public float GetHeight() => Native.HPDF_Page_GetHeight(Handle);
        public void Rectangle(float x, float y, float width, float height) => _doc.Check(Native.HPDF_Page_Rectangle(Handle, x, y, width, height));
        public void Stroke() => _doc.Check(Native.HPDF_Page_Stroke(Handle));
        public void Fill() => _doc.Check(Native.HPDF_Page_Fill(Handle));
        public void SetRGBStroke(float r, float g, float b) => _doc.Check(Native.HPDF_Page_SetRGBStroke(Handle, r, g, b));
        public void SetRGBFill(float r, float g, float b) => _doc.Check(Native.HPDF_Page_SetRGBFill(Handle, r, g, b));
        public void SetLineWidth(float width) => _doc.Check(Native.HPDF_Page_SetLineWidth(Handle, width));
        public void SetDash(ushort[] pattern, uint phase)
            => _doc.Check(Native.HPDF_Page_SetDash(Handle, pattern, (uint)(pattern?.Length ?? 0), phase));
        public void MoveTo(float x, float y) => _doc.Check(Native.HPDF_Page_MoveTo(Handle, x, y));
        public void LineTo(float x, float y) => _doc.Check(Native.HPDF_Page_LineTo(Handle, x, y));
        public void Concat(float a, float b, float c, float d, float x, float y) => _doc.Check(Native.HPDF_Page_Concat(Handle, a, b, c, d, x, y));
        public void GSave() => _doc.Check(Native.HPDF_Page_GSave(Handle));
        public void GRestore() => _doc.Check(Native.HPDF_Page_GRestore(Handle));
        public void BeginText() => _doc.Check(Native.HPDF_Page_BeginText(Handle));
        public void EndText() => _doc.Check(Native.HPDF_Page_EndText(Handle));
        public void MoveTextPos(float x, float y) => _doc.Check(Native.HPDF_Page_MoveTextPos(Handle, x, y));
        public void SetFontAndSize(HPdfFont font, float size) => _doc.Check(Native.HPDF_Page_SetFontAndSize(Handle, font.Handle, size));
        public void SetWordSpace(float value) => _doc.Check(Native.HPDF_Page_SetWordSpace(Handle, value));

        /// <summary>
        /// Shows text given in the bytes of the current font's encoding.
        /// </summary>
        public void ShowText(byte[] text)
        {
            _doc.Check(Native.HPDF_Page_ShowText(Handle, HPdfDoc.ZeroTerminated(text)));
        }

        public void DrawImage(HPdfImage image, float x, float y, float width, float height)
            => _doc.Check(Native.HPDF_Page_DrawImage(Handle, image.Handle, x, y, width, height));

        public HPdfDestination CreateDestination() => new HPdfDestination(_doc.Check(Native.HPDF_Page_CreateDestination(Handle)), _doc);

        public HPdfAnnotation CreateLinkAnnot(HPdfRect rect, HPdfDestination destination)
            => new HPdfAnnotation(_doc.Check(Native.HPDF_Page_CreateLinkAnnot(Handle, rect, destination.Handle)), _doc);

        public HPdfAnnotation CreateURILinkAnnot(HPdfRect rect, string uri)
            => new HPdfAnnotation(_doc.Check(Native.HPDF_Page_CreateURILinkAnnot(Handle, rect, uri)), _doc);
    }

    public class HPdfFont
    {
        private readonly HPdfDoc _doc;

        internal HPdfFont(IntPtr handle, HPdfDoc doc)
        {
            Handle = handle;
            _doc = doc;
        }

        internal IntPtr Handle { get; }

        public int GetAscent() => Native.HPDF_Font_GetAscent(Handle);
        public int GetDescent() => Native.HPDF_Font_GetDescent(Handle);
        public uint GetXHeight() => Native.HPDF_Font_GetXHeight(Handle);
        public HPdfBox GetBBox() => Native.HPDF_Font_GetBBox(Handle);

        /// <summary>
        /// Width in thousandths of the font size, counted over text given in the font's encoding.
        /// </summary>
        public HPdfTextWidth TextWidth(byte[] text) => Native.HPDF_Font_TextWidth(Handle, text, (uint)text.Length);

        /// <summary>
        /// Returns how many bytes of the text fit in width.
        /// </summary>
        public uint MeasureText(byte[] text, float width, float fontSize, float charSpace, float wordSpace, bool wordWrap, ref float realWidth)
            => Native.HPDF_Font_MeasureText(Handle, text, (uint)text.Length, width, fontSize, charSpace, wordSpace, wordWrap ? 1 : 0, out realWidth);
    }

    public class HPdfEncoder
    {
        internal HPdfEncoder(IntPtr handle)
        {
            Handle = handle;
        }

        internal IntPtr Handle { get; }
    }

    public class HPdfImage
    {
        internal HPdfImage(IntPtr handle)
        {
            Handle = handle;
        }

        internal IntPtr Handle { get; }

        public uint GetWidth() => Native.HPDF_Image_GetWidth(Handle);
        public uint GetHeight() => Native.HPDF_Image_GetHeight(Handle);
    }

    public class HPdfOutline
    {
        private readonly HPdfDoc _doc;

        internal HPdfOutline(IntPtr handle, HPdfDoc doc)
        {
            Handle = handle;
            _doc = doc;
        }

        internal IntPtr Handle { get; }

        public void SetOpened(bool opened) => _doc.Check(Native.HPDF_Outline_SetOpened(Handle, opened ? 1 : 0));
        public void SetDestination(HPdfDestination destination) => _doc.Check(Native.HPDF_Outline_SetDestination(Handle, destination.Handle));
    }

    public class HPdfDestination
    {
        private readonly HPdfDoc _doc;

        internal HPdfDestination(IntPtr handle, HPdfDoc doc)
        {
            Handle = handle;
            _doc = doc;
        }

        internal IntPtr Handle { get; }

        public void SetXYZ(float left, float top, float zoom) => _doc.Check(Native.HPDF_Destination_SetXYZ(Handle, left, top, zoom));
    }

    public class HPdfAnnotation
    {
        private readonly HPdfDoc _doc;

        internal HPdfAnnotation(IntPtr handle, HPdfDoc doc)
        {
            Handle = handle;
            _doc = doc;
        }

        internal IntPtr Handle { get; }

        public void SetBorderStyle(float width, ushort dashOn, ushort dashOff)
            => _doc.Check(Native.HPDF_LinkAnnot_SetBorderStyle(Handle, width, dashOn, dashOff));
    }
}
