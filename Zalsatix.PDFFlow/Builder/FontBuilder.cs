using System.Dynamic;
using JetBrains.Annotations;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// The font builder allows to define the required font along with its properties for a particular context
    /// 
    /// It can be associated either with a bloc of text or with a single element. Once associated, the font could
    /// not be changed. if multiple different fonts are required use multiple font builders and change the
    /// associated for each element separately.
    /// </summary>
    public sealed class FontBuilder
    {
        /// <summary>
        /// name of the font
        /// </summary>
        public string Name { get; private set; } = string.Empty;

        /// <summary>
        /// Size of the font (in 1/72 of inch)
        /// </summary>
        public float Size { get; private set; } = 14;

        /// <summary>
        /// If true, the font is italic
        /// </summary>
        public bool Italic { get; private set; }
        /// <summary>
        /// Has-flags tell an explicitly set false apart from an unset default, so SetItalic(false)
        /// still counts as set.
        /// </summary>
        internal bool HasItalic { get; private set; }

        /// <summary>
        /// If true, the font is bold
        /// </summary>
        public bool Bold { get; private set; }
        internal bool HasBold { get; private set; }

        /// <summary>
        /// If true, the font is oblique
        /// </summary>
        public bool Oblique { get; private set; }
        internal bool HasOblique { get; private set; }

        /// <summary>
        /// Defines the color of the font
        /// </summary>
        public Color Color { get; private set; } = Color.Black;

        /// <summary>
        /// The underlining setting
        /// </summary>
        public Stroke Underline { get; private set; }

        /// <summary>
        /// The underlining color
        /// </summary>
        public Color UnderlineColor { get; private set; } = Color.Black;

        /// <summary>
        /// The strikethrough setting
        /// </summary>
        public Stroke Strikethrough { get; private set; }

        /// <summary>
        /// The strikethrough color
        /// </summary>
        public Color StrikethroughColor { get; private set; } = Color.Black;

        /// <summary>
        /// Encoding for the font. Default is UTF-8. For standard fonts the encoding is Winansi
        /// </summary>
        public string EncodingName { get; private set; } = string.Empty;

        /// <summary>
        /// The name of the file
        /// </summary>
        public string Path { get; private set; } = string.Empty;

        private FontBuilder()
        {
        }

        /// <summary>
        /// Copies every property of the model font, including the Has-flags, so FromFont followed
        /// by Build gives back an equal font.
        /// </summary>
        private FontBuilder (Models.Shared.Font font)
        {
            Name = font.Name;
            Size = font.Size;
            Italic = font.Italic;
            HasItalic = font.HasItalic;
            Bold = font.Bold;
            HasBold = font.HasBold;
            Oblique = font.Oblique;
            HasOblique = font.HasOblique;
            Color = font.Color;
            Underline = font.Underline;
            UnderlineColor = font.UnderlineColor;
            Strikethrough = font.Strikethrough;
            StrikethroughColor = font.StrikethroughColor;
            EncodingName = font.EncodingName;
            Path = font.Path;
        }

        /// <summary>
        /// Creates a new font spec
        /// </summary>
        /// <returns></returns>
        public static FontBuilder New () => new FontBuilder ();

        /// <summary>
        /// Used by NoFont and when rebuilding stored content.
        /// </summary>
        internal static FontBuilder FromFont (Models.Shared.Font font) => new FontBuilder (font);

        /// <summary>
        /// sets the font name by the default font name
        /// </summary>
        /// <param name="name">The font name: Times-Roman, Courier or Arial; the style is controlled by the corresponding boolean flags</param>
        /// <returns></returns>
        public FontBuilder SetName (string name)
        {
            Name = name;
            return this;
        }

        /// <summary>
        /// sets the font size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public FontBuilder SetSize (float size)
        {
            // Rejects zero and negative sizes before storing, so Size keeps its old value when the
            // check throws.
            Precondition.BePositive(size, "Font.Size", null);
            Size = size;
            return this;
        }

        /// <summary>
        /// Combines setName and setSize
        /// </summary>
        /// <param name="name"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public FontBuilder With (string name, float size)
        {
            // The name is stored without any check and only the size is validated.
            Name = name;
            SetSize (size);
            return this;
        }

        /// <summary>
        /// Sets the italics
        /// </summary>
        /// <param name="italic"></param>
        /// <returns></returns>
        public FontBuilder SetItalic (bool italic = true)
        {
            Italic = italic;
            HasItalic = true;
            return this;
        }

        /// <summary>
        /// Sets the boldface
        /// </summary>
        /// <param name="bold"></param>
        /// <returns></returns>
        public FontBuilder SetBold (bool bold = true)
        {
            Bold = bold;
            HasBold = true;
            return this;
        }

        /// <summary>
        /// Sets the Oblique
        /// </summary>
        /// <param name="oblique"></param>
        /// <returns></returns>
        public FontBuilder SetOblique (bool oblique = true)
        {
            Oblique = oblique;
            HasOblique = true;
            return this;
        }

        /// <summary>
        /// Sets the font color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public FontBuilder SetColor (Color color)
        {
            Color = color;
            return this;
        }

        /// <summary>
        /// Set the underlining
        /// </summary>
        /// <param name="underline"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public FontBuilder SetUnderline (Stroke underline, Color color) => SetUnderlineStroke (underline).SetUnderlineColor (color);

        /// <summary>
        /// Set the underlining
        /// </summary>
        /// <returns></returns>
        public FontBuilder SetUnderline () 
        {
            // Keeps a stroke that was already chosen and only switches None to Solid. The
            // underline colour is not touched.
            Underline = Underline == Stroke.None ? Stroke.Solid : Underline;
            return this;
        }

        /// <summary>
        /// Sets underline stroke
        /// </summary>
        /// <param name="underline"></param>
        /// <returns></returns>
        public FontBuilder SetUnderlineStroke (Stroke underline)
        {
            Underline = underline;
            return this;
        }

        /// <summary>
        /// Sets underline color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public FontBuilder SetUnderlineColor (Color color)
        {
            UnderlineColor = color;
            return this;
        }
    
        /// <summary>
        /// Set the strikethrough
        /// </summary>
        /// <param name="strikethrough"></param>
        /// <returns></returns>
        public FontBuilder SetStrikethroughStroke (Stroke strikethrough)
        {
            Strikethrough = strikethrough;
            return this;
        }

        /// <summary>
        /// Sets strikethrough color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public FontBuilder SetStrikethroughColor (Color color)
        {
            StrikethroughColor = color;
            return this;
        }

        /// <summary>
        /// Set the strikethrough
        /// </summary>
        /// <param name="strikethrough"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public FontBuilder SetStrikethrough (Stroke strikethrough, Color color)
        {
            SetStrikethroughStroke(strikethrough);
            SetStrikethroughColor(color);
            return this;
        }

        /// <summary>
        /// Set the strikethrough
        /// </summary>
        /// <returns></returns>
        public FontBuilder SetStrikethrough () 
        {
            // Always forces Solid, unlike SetUnderline(), which keeps an existing non-None stroke.
            SetStrikethroughStroke(Stroke.Solid);
            return this;
        }

        /// <summary>
        /// Sets the font encoding name. This parameter affected only when the text is being inserted into PDF
        ///  using UTF8.
        /// </summary>
        /// <param name="encoding">The encoding: ASCII, UTF8, UTF-16/UTF16/Unicode, FontSpecific, WinAnsi, MacRoman</param>
        /// <returns></returns>
        public FontBuilder SetEncodingName (string encoding)
        {
            EncodingName = encoding;
            return this;
        }

        /// <summary>
        /// Defines the font used the path to the font file.
        /// </summary>
        /// <param name="path">the path to TTF/TTC or AFM file</param>
        /// <returns></returns>
        public FontBuilder SetPath (string path)
        {
            // Null or empty clears the path without a check. A path that exists as a file or as a
            // directory is accepted, and anything else throws.
            if (!string.IsNullOrEmpty (path) && !System.IO.File.Exists (path) && !System.IO.Directory.Exists (path))
                throw new System.ArgumentException (ErrorMessages.FormatFontFilePathDoesNotExistsErr (path));
            Path = path;
            return this;
        }

        /// <summary>
        /// Sets font file path and adjusts defaults
        /// </summary>
        /// <param name="path">The path of the TTF/TTC or AFM file</param>
        /// <param name="size">The font size</param>
        /// <returns></returns>
        public FontBuilder FromFile (string path, float size)
        {
            // Clears the name, so IsNull then depends only on Path and the font comes from the
            // file.
            Name = "";
            SetPath (path);
            SetSize (size);

            // Fills in a default only when no encoding has been set, so a SetEncodingName call
            // made before this one wins.
            if (EncodingName == "")
            {
                EncodingName = "UTF-8";
                // AFM files get FontSpecific and all other files get UTF-8. For example, "x.AFM"
                // matches because the extension is lower-cased first.
                if (new System.IO.FileInfo (path).Extension.ToLower () == ".afm")
                    EncodingName = "FontSpecific";
            }

            return this;
        }

        /// <summary>
        /// Sets the null font.
        /// May be used to undo all font settings
        /// </summary>
        /// <returns></returns>
        public static FontBuilder NoFont ()
            => FontBuilder.FromFont (Models.Shared.Font.Null);

        /// <summary>
        /// Validation runs on every build, so invalid combinations only fail here and not in the
        /// setters.
        /// </summary>
        internal Models.Shared.Font Build ()
        {
            Models.Shared.Font f = new Models.Shared.Font (Name, Size, Italic, HasItalic, Bold, HasBold, Oblique, HasOblique, Color, Underline, UnderlineColor, Strikethrough, StrikethroughColor, EncodingName, Path);
            f.Validate ("Build");
            return f;
        }

        /// <summary>
        /// A font counts as null only when both the name and the file path are null or empty.
        /// </summary>
        internal bool IsNull () => string.IsNullOrEmpty (Name) && string.IsNullOrEmpty (Path);

        internal bool HasValue () => !IsNull ();
    }
}
