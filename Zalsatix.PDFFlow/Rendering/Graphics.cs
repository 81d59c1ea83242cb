using System;
using Zalsatix.PDFFlow.Infrastructure;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Fields;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Rendering
{
    /// <summary>
    /// Drawing surface for one page. Members describe a contract that concrete implementations
    /// fulfil; coordinates are in page units.
    /// </summary>
    internal abstract class Graphics : IDisposable
    {
        /// <summary>
        /// Size of a loaded image, plus an implementation-specific image object that can be passed
        /// back to DrawImageNative.
        /// </summary>
        internal class ImageInfo
        {
            public float Height { get; set; }
            public float Width { get; set; }
            public object ImageObject { get; set; }
        }
        /// <summary>
        /// Draws a rectangle border
        /// </summary>
        /// <param name="rectangle">the rectangle</param>
        /// <param name="color">the border color</param>
        public abstract void DrawRectangle(Envelope rectangle, Color color);
        /// <summary>
        /// Draws the filled rectangle
        /// </summary>
        /// <param name="rectangle">the rectangle. Only the fill. The fill has no border.</param>
        /// <param name="color">the fill color</param>
        public abstract void FillRectangle(Envelope rectangle, Color color);

        /// <summary>
        /// Draws an image
        /// </summary>
        /// <param name="imageData">the image content</param>
        /// <param name="imageRectangle">the image frame scale</param>
        public abstract void DrawImage(byte[] imageData, Envelope imageRectangle);

        /// <summary>
        /// Draws an image
        /// </summary>
        /// <param name="path">the path to the image file</param>
        /// <param name="imageRectangle">the image frame scale</param>
        public abstract void DrawImage(string path, Envelope imageRectangle);

        /// <summary>
        /// Draws a native image
        /// </summary>
        /// <param name="nativeImageObject">the image object</param>
        /// <param name="imageRectangle">the image frame scale</param>
        public abstract void DrawImageNative(object nativeImageObject, Envelope imageRectangle);

        /// <summary>
        /// Loads an image and retrieves information about it
        /// </summary>
        /// <param name="path">the path to the file</param>
        public abstract ImageInfo LoadImage(string path);
        /// <summary>
        /// Loads an image from content and retrieves information about it
        /// </summary>
        /// <param name="data">image content</param>
        public abstract ImageInfo LoadImage(byte[] data);

        /// <summary>
        /// Concatenates the affine matrix (a, b, c, d, x, y) to the current transform, following
        /// the PDF cm operator.
        /// </summary>
        internal abstract void Concat(float a, float b, float c, float d, float x, float y);

        /// <summary>
        /// Sets the line stroke
        /// </summary>
        /// <param name="stroke">the stroke</param>
        /// <param name="color">the line color</param>
        /// <param name="width">the line width</param>
        public abstract void SetStroke(Stroke stroke, Color color, float width = 0);
        /// <summary>
        /// Sets the color used to stroke
        /// </summary>
        /// <param name="color">the color</param>
        public abstract void SetStrokeColor(Color color);
        /// <summary>
        /// Sets the color used to fill
        /// </summary>
        /// <param name="color">the color</param>
        public abstract void SetFillColor(Color color);
        /// <summary>
        /// Sets the line width
        /// </summary>
        public abstract void SetLineWidth(float width);
        /// <summary>
        /// Draws the line in Haru interpretation
        /// </summary>
        /// <param name="x">the line from X</param>
        /// <param name="y">the line from Y</param>
        /// <param name="toX">the line to X</param>
        /// <param name="toY">the line to Y</param>
        public abstract void DrawHaruLine(float x, float y, float toX, float toY);
        /// <summary>
        /// Draws the line in Standard Y interpretation (Y is from the top-left corner)
        /// </summary>
        /// <param name="x">the line from X</param>
        /// <param name="y">the line from y</param>
        /// <param name="toX">the line to X</param>
        /// <param name="toY">the line to Y</param>
        public abstract void DrawLine(float x, float y, float toX, float toY);
        /// <summary>
        /// Draws a border around the envelope
        /// </summary>
        /// <param name="bounds">the envelope to draw the border around</param>
        /// <param name="border">the border</param>
        /// <param name="excludeBorders">borders to exclude</param>
        internal abstract void DrawBorder(Envelope bounds, Models.Shared.Border border, params BorderType[] excludeBorders);

        /// <summary>
        /// Moves the current point to start a new path segment.
        /// </summary>
        public abstract void MoveTo(float x, float y);
        /// <summary>
        /// Measures the text. Returns the number of characters that fit in.
        /// </summary>
        public abstract int MeasureText(string text, Font font, float width, INativeDocument nativeDoc, bool wordWrap = false);
        /// <summary>
        /// Measures the text. Returns the number of characters that fit in.
        /// </summary>
        /// <param name="realWidth">the real width of measured part</param>
        public abstract int MeasureText(string text, Font font, float width, bool wordWrap, ref float realWidth, INativeDocument nativeDoc);
        /// <summary>
        /// Retrieves the rendered text width
        /// </summary>
        /// <param name="text">the text</param>
        /// <param name="font">the font</param>
        public abstract float TextWidth(string text, Font font, INativeDocument nativeDoc, float wordSpacing = 0);
        /// <summary>
        /// Retrieves the rendered text width
        /// </summary>
        /// <param name="text">the text</param>
        public abstract float TextWidth(string text, INativeDocument nativeDoc);
        /// <summary>
        /// Retrieves rendered text ascent
        /// </summary>
        public abstract int GetFontAscent(Font font, INativeDocument nativeDoc);
        /// <summary>
        /// Retrieves rendered text descent
        /// </summary>
        public abstract int GetFontDescent(Font font, INativeDocument nativeDoc);
        /// <summary>
        /// Retrieves rendered text XHeight
        /// </summary>
        public abstract float GetFontXHeight(Font font, INativeDocument nativeDoc);
        /// <summary>
        /// Returns the bounding box for the given font and size
        /// </summary>
        public abstract Box GetFontBBox(Font font, INativeDocument nativeDoc);
        /// <summary>
        /// Set the current font to UTF-8
        /// </summary>
        public abstract void EnableMultibyteEncodingAndCIDFont(Font font);
        /// <summary>
        /// Set the current word space
        /// </summary>
        public abstract void SetWordSpace(float size);
        /// <summary>
        /// Begin text
        /// </summary>
        public abstract void BeginText();
        /// <summary>
        /// End text
        /// </summary>
        public abstract void EndText();
        /// <summary>
        /// Move text position
        /// </summary>
        public abstract void MoveTextPosition(float xOffset, float yOffset);
        /// <summary>
        /// Set the font
        /// </summary>
        public abstract void SetFont(Font font, float size, string encodingName, INativeDocument nativeDoc);
        /// <summary>
        /// Show text
        /// </summary>
        public abstract void ShowText(string text);
        /// <summary>
        /// Show text
        /// </summary>
        public abstract void ShowText(string text, string encoding);
        /// <summary>
        /// Save the state
        /// </summary>
        public abstract void SaveState();
        /// <summary>
        /// Restore the state
        /// </summary>
        public abstract void RestoreState();
        /// <summary>
        /// Create outline element
        /// </summary>
        internal abstract OutlineElement CreateOutlineElement(OutlineElement parent, uint level, float top, float left, string caption);

        public abstract void CreateLinkAnnotation(Envelope rectangle, object destination);

        public abstract void CreateUriLink(Envelope rect, string uri);

        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Standard dispose pattern: releases resources and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
