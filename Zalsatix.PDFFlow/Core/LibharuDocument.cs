/*
 * Wraps a native Haru PDF document behind INativeDocument: it adds sized pages, loads TrueType
 * fonts, hands out graphics objects for drawing and saves to a file or stream. Every member
 * reaches the native document through InnerDoc, which creates a new one whenever none exists or
 * the current one reports no document. It also re-applies compression and UTF encoding setup on
 * each access. One image cache is shared with every graphics object created here and is emptied on
 * Close, together with the page counter. Font overrides are a plain name-to-name map that this
 * class stores and looks up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zalsatix.PDFFlow.Core.Infrastructure.ExceptionHandling;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Rendering;
using Zalsatix.PDFFlow.Rendering.Native;
using HPdf;

namespace Zalsatix.PDFFlow.Core
{
    /// <summary>
    /// Document with harupdf inner logic 
    /// </summary>
    internal class LibharuDocument : INativeDocument, IDisposable
    {
        /// <summary>
        /// Passed to each new HPdfDoc, so every native document created here reports errors through
        /// the same handler instance.
        /// </summary>
        private readonly HPDF_ErrorHandler _exceptionHandler = ExceptionHandler.Instance;
        private HPdfDoc _innerDoc;

        private readonly Dictionary<string, string> _fontOverrides = new Dictionary<string, string>();

        private bool _disposed;

        /// <summary>
        /// Records whether UseUTFEncodings has succeeded on the current native document, so the
        /// call is not repeated after it succeeds.
        /// </summary>
        private bool _IsUseUTFEncodings;

        /// <summary>
        /// Keyed by string and passed by reference to each LibharuGraphics, so every page drawn
        /// through this document uses the same cache.
        /// </summary>
        private Dictionary<string, HPdfImage> cacheForLoadedImages = new Dictionary<string, HPdfImage>();

        /// <summary>
        /// Incremented by each successful AddNewPage and reset to 0 by Close, so it counts the
        /// pages added since the last Close.
        /// </summary>
        public uint CurrentPage { get; set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version => "1.0.7";

        private HPdfDoc InnerDoc
        {
            get
            {
                // The flag is cleared when no handle exists, so UTF setup runs again on the
                // document created just below.
                if (_innerDoc == null)
                    _IsUseUTFEncodings = false;
                HPdfDoc innerDoc = (_innerDoc == null || !_innerDoc.HasDoc()) ? (_innerDoc = new HPdfDoc(_exceptionHandler)) : _innerDoc;
                // Runs on every access, not only after creation, so each call through InnerDoc
                // sets compression to HPDF_COMP_ALL again.
                innerDoc.SetCompressionMode(HPdfDoc.HPDF_COMP_ALL);
                // Retried on each access until the native call returns HPDF_OK; after that the
                // flag skips it.
                if (!_IsUseUTFEncodings && innerDoc.UseUTFEncodings() == HPdfDoc.HPDF_OK)
                    _IsUseUTFEncodings = true;
                return innerDoc;
            }
        }

        internal bool TryGetFontOverrideName(string name, out string val)
        {
            return _fontOverrides.TryGetValue(name, out val);
        }

        public void AddFontOverride(string overrideFont, string overrideBy)
        {
            // A second call for the same font name replaces the earlier override instead of
            // throwing.
            _fontOverrides[overrideFont] = overrideBy;
        }

        public void Save(string fileName)
        {
            InnerDoc.SaveToFile(fileName);
        }

        public void Save(Stream outputStream)
        {
            InnerDoc.SaveToStream(outputStream);
        }

        public void Close()
        {
            // Frees the native document. The next InnerDoc access creates a fresh, empty one, so
            // images loaded into the freed one and its page count are dropped too.
            InnerDoc.FreeDocAll();
            _innerDoc = null;
            cacheForLoadedImages.Clear();
            CurrentPage = 0;
        }

        public Graphics CreateGraphics(uint page)
        {
            // The shared cache lets graphics objects for different pages use the same image cache.
            var result = new LibharuGraphics(InnerDoc, page, cacheForLoadedImages);
            result.HaruNativeDocument = this;
            return result;
        }

        /// <summary>
        /// Loads the font from a TTF file.
        /// </summary>
        /// <param name="file">The file path.</param>
        /// <param name="embedding">if set to <c>true</c> [embedding].</param>
        /// <returns></returns>
        public object LoadFontFromTtfFile(string file, bool embedding)
        {
            return InnerDoc.LoadTTFontFromFile(file, embedding);
        }

        /// <summary>
        /// Returns true on success and never returns false; any failure from the native calls is
        /// rethrown as InvalidOperationException with the original exception as its inner
        /// exception.
        /// </summary>
        public bool AddNewPage(float width, float height)
        {
            try
            {
                var page = InnerDoc.AddPage();
                page.SetHeight(height);
                page.SetWidth(width);

                // The counter is only incremented after the page has been added and sized, so a
                // failure in those calls leaves it unchanged.
                CurrentPage++;

                return true;
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("An error occurred when adding the page.", exception);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed makes repeated calls a no-op. With disposing set to false, the native document
        /// is not freed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    _innerDoc?.FreeDocAll();
                }
                _disposed = true;
            }
        }
    }
}
