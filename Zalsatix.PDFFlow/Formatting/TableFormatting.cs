/*
 * Holds optional formatting for a table or cell, where each nullable value left null means not
 * set. It turns those values into concrete objects: a font builder, padding and margin boxes and a
 * border. Unset paddings and margins become zero, unset borders fall back to the default table
 * style, and unset font options take fixed defaults. IsSetup reports whether any non-font value
 * has been given. TableCellFormatting adds cell-only settings plus a new Guid for each instance.
 */
using System;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Formatting
{
    internal class TableFormatting
    {
        public string FontName { get; set; }
        public string FontPath { get; set; }
        public string FontEncodingName { get; set; }
        public float? FontSize { get; set; }
        public bool? FontItalic { get; set; }
        public bool? FontOblique { get; set; }
        public bool? FontBold { get; set; }
        public Color? FontColor { get; set; }
        public Stroke? FontUnderline { get; set; }
        public Color? FontUnderlineColor { get; set; }
        public Stroke? FontStrikethrough { get; set; }
        public Color? FontStrikethroughColor { get; set; }

        public FontBuilder GetFont()
        {
            // A font is built only when a name or a path is present and a size is set; a name with
            // no size, for example, returns null.
            if ((!string.IsNullOrEmpty(FontName) || !string.IsNullOrEmpty(FontPath)) && FontSize != null)
            {
                return FontBuilder.New()
                    .With(FontName, FontSize.Value)
                    .SetPath(FontPath)
                    .SetEncodingName(FontEncodingName ?? "")
                    .SetBold(FontBold ?? false)
                    .SetColor(FontColor != null ? FontColor.GetValueOrDefault() : Color.Black)
                    .SetItalic(FontItalic ?? false)
                    .SetOblique(FontOblique ?? false)
                    .SetStrikethrough(FontStrikethrough.GetValueOrDefault(), FontStrikethroughColor != null ? FontStrikethroughColor.GetValueOrDefault() : Color.Black)
                    .SetUnderline(FontUnderline.GetValueOrDefault(), FontUnderlineColor != null ? FontUnderlineColor.GetValueOrDefault() : Color.Black);
            }
            return null;
        }

        /// <summary>
        /// Copies only name, path, encoding and size; style flags and colours keep whatever values
        /// they already had. The font must not be null.
        /// </summary>
        public void SetFont(Font font)
        {
            this.FontName = font.Name;
            this.FontPath = font.Path;
            this.FontEncodingName = font.EncodingName;
            FontSize = font.Size;
        }

        public Color? BackColor { get; set; }
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        public VerticalAlignment? VerticalAlignment { get; set; }

        public XUnit? PaddingLeft { get; set; }
        public XUnit? PaddingTop { get; set; }
        public XUnit? PaddingRight { get; set; }
        public XUnit? PaddingBottom { get; set; }

        /// <summary>
        /// Each unset side becomes 0; for example, PaddingLeft 5 with the other paddings null gives
        /// a box of 5, 0, 0, 0.
        /// </summary>
        public Box GetPaddings()
        {
            return new Box(
                PaddingLeft ?? 0,
                PaddingTop ?? 0,
                PaddingRight ?? 0,
                PaddingBottom ?? 0
                );
        }

        public XUnit? MarginLeft { get; set; }
        public XUnit? MarginTop { get; set; }
        public XUnit? MarginRight { get; set; }
        public XUnit? MarginBottom { get; set; }

        public Box GetMargins()
        {
            return new Box(
                MarginLeft ?? 0,
                MarginTop ?? 0,
                MarginRight ?? 0,
                MarginBottom ?? 0
                );
        }

        public BorderSide? BorderLeft { get; set; }
        public BorderSide? BorderTop { get; set; }
        public BorderSide? BorderRight { get; set; }
        public BorderSide? BorderBottom { get; set; }

        /// <summary>
        /// Each missing side is taken from a new DefaultTableStyle() call on the user style sheet,
        /// so sides that are set and default sides can be mixed.
        /// </summary>
        public Border GetBorder()
        {
            return new Border(
                BorderLeft ?? UserUtils.StyleSheet.DefaultTableStyle().BorderLeft,
                BorderTop ?? UserUtils.StyleSheet.DefaultTableStyle().BorderTop,
                BorderRight ?? UserUtils.StyleSheet.DefaultTableStyle().BorderRight,
                BorderBottom ?? UserUtils.StyleSheet.DefaultTableStyle().BorderBottom,
                true
            );
        }

        /// <summary>
        /// Fills only sides that are still null, so borders set earlier take priority over the
        /// style.
        /// </summary>
        public void InitBorderFromStyle(NewStyle style)
        {
            if (BorderLeft == null)
                BorderLeft = style.BorderLeft;
            if (BorderTop == null)
                BorderTop = style.BorderTop;
            if (BorderRight == null)
                BorderRight = style.BorderRight;
            if (BorderBottom == null)
                BorderBottom = style.BorderBottom;
        }

        /// <summary>
        /// Font properties are ignored here. A margin or padding counts only when its XUnit reports
        /// HasValue(), and a border side only when its Width is non-null. Any back colour or
        /// alignment is enough on its own to return true.
        /// </summary>
        public bool IsSetup()
        {
            return (BackColor != null || HorizontalAlignment != null || VerticalAlignment != null) ||
                   (MarginLeft.HasValue && MarginLeft.Value.HasValue()) ||
                   (MarginTop.HasValue && MarginTop.Value.HasValue())||
                   (MarginRight.HasValue && MarginRight.Value.HasValue())||
                   (MarginBottom.HasValue && MarginBottom.Value.HasValue())||
                   (PaddingLeft.HasValue && PaddingLeft.Value.HasValue())||
                   (PaddingTop.HasValue && PaddingTop.Value.HasValue())||
                   (PaddingRight.HasValue && PaddingRight.Value.HasValue())||
                   (PaddingBottom.HasValue && PaddingBottom.Value.HasValue())||
                   (BorderLeft.HasValue && BorderLeft.Value.Width!=null)||
                   (BorderTop.HasValue && BorderTop.Value.Width!=null)||
                   (BorderRight.HasValue && BorderRight.Value.Width!=null)||
                   (BorderBottom.HasValue && BorderBottom.Value.Width!=null)
                   ;
        }
    }

    /// <summary>
    /// Each new cell gets its own Guid from the property initializer, unless a caller overwrites
    /// it.
    /// </summary>
    internal sealed class TableCellFormatting : TableFormatting
    {
        public Guid? Guid { get; set; } = System.Guid.NewGuid();
        public XUnit? MinHeight { get; set; }
        public TextOverflowAction? TextOverflowAction { get; set; }

        #region Font Formatting

        /// <summary>
        /// These are separate from the inherited FontStrikethrough properties; GetFont reads only
        /// the inherited ones.
        /// </summary>
        public bool? Strikethrough { get; set; }
        public Stroke? StrikethroughStyle { get; set; }
        public Color? StrikethroughColor { get; set; }

        #endregion

    }

}
