/*
 * Font is an immutable set of text font settings: name, size, style flags, colours, decorations,
 * encoding and an optional font file path. It counts as null when both name and path are empty.
 * Equality and hashing use the same fields, so Font works as a dictionary key. Validate checks the
 * size and the path, and Clone copies through FontBuilder.
 */
using System;
using System.Runtime.CompilerServices;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Models.Shared
{
    internal readonly struct Font : ICloneable<Font>, IValidate, INull
    {
        internal Font(string name, float size, bool italic, bool hasItalic, bool bold, bool hasBold, bool oblique, bool hasOblique, Color color, Stroke underline, Color underlineColor, Stroke strikethrough, Color strikethroughColor, string encodingName, string path)
        {
            Name = name;
            Size = size;
            Italic = italic;
            HasItalic = hasItalic;
            Bold = bold;
            HasBold = hasBold;
            Oblique = oblique;
            HasOblique = hasOblique;
            Color = color;
            Underline = underline;
            UnderlineColor = underlineColor;
            Strikethrough = strikethrough;
            StrikethroughColor = strikethroughColor;
            EncodingName = encodingName;
            Path = path;
        }

        /// <summary>
        /// A font with only a path, or only a name, still counts as having a value.
        /// </summary>
        public bool IsNull() => string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Path);
        
        public bool HasValue() => !IsNull();
        

        public string Name { get; }
        public float Size { get; }
        public bool Italic { get; }
        public bool HasItalic { get; }

        public bool Bold { get; }

        public bool HasBold { get; }
        public bool Oblique { get; }

        public bool HasOblique { get; }
        public Color Color { get; }
        public Stroke Underline { get; }
        public Color UnderlineColor { get; }
        public Stroke Strikethrough { get; }
        public Color StrikethroughColor { get; }
        public string EncodingName { get; }

        public string Path { get; }

        /// <summary>
        /// Both operators use the value Equals below, not reference identity.
        /// </summary>
        public static bool operator ==(Font f1, Font f2) => f1.Equals(f2);

        public static bool operator !=(Font f1, Font f2) => !f1.Equals(f2);

        /// <summary>
        /// Name, size, style flags, colours, strokes and encoding are compared. HasItalic, HasBold,
        /// HasOblique and Path are ignored, so fonts that differ only in those are equal.
        /// </summary>
        public bool Equals(Font other)
        {
            if (string.Equals(Name, other.Name) && Size.Equals(other.Size) && 
                Italic == other.Italic && Bold == other.Bold && Oblique == other.Oblique && 
                Color.Equals(other.Color) && Underline == other.Underline &&
                UnderlineColor.Equals(other.UnderlineColor) && Strikethrough == other.Strikethrough &&
                StrikethroughColor.Equals(other.StrikethroughColor) && string.Equals(EncodingName, other.EncodingName))
                return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;        
            if (obj is Font font)
            {
                return Equals(font);
            }
            return false;
        }

        /// <summary>
        /// Hashes exactly the fields Equals compares, in the same order, so equal fonts always hash
        /// alike. Null strings contribute 0, and unchecked lets the multiply by 397 wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Name != null ? Name.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ Size.GetHashCode();
                hashCode = (hashCode * 397) ^ Italic.GetHashCode();
                hashCode = (hashCode * 397) ^ Bold.GetHashCode();
                hashCode = (hashCode * 397) ^ Oblique.GetHashCode();
                hashCode = (hashCode * 397) ^ Color.GetHashCode();
                hashCode = (hashCode * 397) ^ Underline.GetHashCode();
                hashCode = (hashCode * 397) ^ UnderlineColor.GetHashCode();
                hashCode = (hashCode * 397) ^ Strikethrough.GetHashCode();
                hashCode = (hashCode * 397) ^ StrikethroughColor.GetHashCode();
                hashCode = (hashCode * 397) ^ (EncodingName != null ? EncodingName.GetHashCode() : 0);

                return hashCode;
            }
        }

        /// <summary>
        /// Makes a new Font by passing this one through FontBuilder.FromFont and Build.
        /// </summary>
        public Font Clone() => FontBuilder.FromFont(this).Build();

        /// <summary>
        /// Null has NaN size, empty name, encoding and path, and None colours and strokes; Validate
        /// skips the size check for NaN.
        /// </summary>
        public static readonly Font Null = 
            new Font(string.Empty, float.NaN, false, false, false, false, false, false, Color.None, Stroke.None, Color.None, Stroke.None, Color.None, string.Empty, string.Empty);

        /// <summary>
        /// A size other than NaN must be positive. A non-empty path must name an existing file or
        /// directory or an ArgumentException is thrown.
        /// </summary>
        public void Validate([CallerMemberName] string contextMessage = "")
        {
            var context = contextMessage == ""? "" : contextMessage + ": ";
            if (!float.IsNaN(Size))
                Precondition.BePositive(Size, context+"Font.Size");
            if (string.IsNullOrEmpty(Path)) return;
            if (!System.IO.File.Exists(Path) && !System.IO.Directory.Exists(Path))
                throw new ArgumentException(ErrorMessages.FormatFontFilePathDoesNotExistsErr(Path));
        }
    }
}
