using System;
using JetBrains.Annotations;
using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Models.Exceptions;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Builder
{
  /// <summary>
  /// A builder for an element which provides a direct access to formatting styles
  /// </summary>
  public abstract class FormattedTextElementBuilder : IParagraphElementBuilder, IFont
  {
      /// <summary>
      /// Returns or sets the font
      /// </summary>
      public FontBuilder Font { get => Formatting.Font; internal set => Formatting.FontSetter = value; }
      /// <summary>
      /// Gets/sets a background color
      /// </summary>
      public Color BackgroundColor 
      { 
          // An unset back colour is read as White, but the getter never stores that value.
          get => Formatting.BackColor ?? Color.White; 
          set => Formatting.BackColor = value; 
      }
    [PublicAPI]
      internal StyleBuilder StyleBuilder;
      [PublicAPI]
      private protected ParagraphBuilder ParagraphBuilder;
      [PublicAPI]
      private protected Formatting.FormattedTextElementFormatting Formatting = new Formatting.FormattedTextElementFormatting ();

      /// <summary>
      /// Must be called before any To... navigation method, because all of them go through
      /// ToParagraph, which throws without a parent.
      /// </summary>
      internal void SetParent (ParagraphBuilder paragraphBuilder)
          => ParagraphBuilder = paragraphBuilder;

      /// <summary>
      /// Returns a user context for the section
      /// </summary>
      /// <returns></returns>
      public SectionBuilder ToSection () => ToParagraph ().ToSection ();
      /// <summary>
      /// Returns a user context for the area
      /// </summary>
      /// <returns></returns>
      public RepeatingAreaBuilder ToArea () => ToParagraph ().ToArea ();
      /// <summary>
      /// Returns a user context for the paragraph
      /// </summary>
      /// <returns></returns>
      public ParagraphBuilder ToParagraph () => ParagraphBuilder ?? throw new UnableToChangeFluentContextException ("paragraph", "this element does not have a parent paragraph yet");
      /// <summary>
      /// Returns a user context for the document
      /// </summary>
      /// <returns></returns>
      public DocumentBuilder ToDocument () => ToParagraph ().ToDocument ();
      /// <summary>
      /// Returns a user context for the table cell
      /// </summary>
      /// <returns></returns>
      public TableCellBuilder ToCell () => ToParagraph ().ToCell ();
      /// <summary>
      /// Returns a user context for the table row
      /// </summary>
      /// <returns></returns>
      public TableRowBuilder ToRow () => ToCell ().ToRow ();
      /// <summary>
      /// Returns a user context for the table
      /// </summary>
      /// <returns></returns>
      public TableBuilder ToTable () => ToRow ().ToTable ();

      /// <summary>
      /// Sends plain text elements and field elements to their own builders, and any other subtype
      /// throws.
      /// </summary>
      [PublicAPI]
      internal static FormattedTextElementBuilder FromElement (FormattedTextElement element)
      {
          if (element is TextElement t)
              return TextElementBuilder.FromElement (t);
          if (element is FieldTextElement f)
              return FieldTextElementBuilder.FromElement (f);
          throw new NotImplementedException ($"Element of type {element.GetType ().Name} is not supported");
      }

      /// <summary>
      /// applies a style to this element
      /// </summary>
      /// <param name="style"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder ApplyStyle (StyleBuilder style)
      {
          // Replaces any style set earlier. Values set directly on the element still override it
          // when the footnote formatting is built.
          StyleBuilder = style;
          return this;
      }
    /// <summary>
    /// Sets the font
    /// </summary>
    /// <param name="font"></param>
    /// <returns></returns>
    public FormattedTextElementBuilder SetFont (FontBuilder font)
      {
          // Setting the font goes through FontSetter and not a plain field, so this path matches
          // the Font property setter.
          Formatting.FontSetter = font;
          return this;
      }

    /// <summary>
    /// sets a back color
    /// </summary>
    /// <param name="backColor"></param>
    /// <returns></returns>
    public FormattedTextElementBuilder SetBackColor (Color backColor)
    {
        Formatting.BackColor = backColor;
        return this;
    }

      /// <summary>
      /// Sets the font size
      /// </summary>
      /// <param name="size"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetFontSize (float size)
      {
          // Unlike FontBuilder.SetSize, no positive check is done here.
          Formatting.FontSize = size;
          return this;
      }

      /// <summary>
      /// Sets the font name
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetFontName (string name)
      {
          Formatting.FontName = name;
          return this;
      }

      /// <summary>
      /// Sets the font encoding
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetFontEncodingName (string name)
      {
          Formatting.FontEncodingName = name;
          return this;
      }

    /// <summary>
    /// Sets the font color
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
      public FormattedTextElementBuilder SetFontColor (Color color)
      {
          Formatting.FontColor = color;
          return this;
      }

    /// <summary>
    /// Sets the bold flags
    /// </summary>
    /// <param name="isBold"></param>
    /// <returns></returns>
      public FormattedTextElementBuilder SetBold (bool isBold = true)
      {
          Formatting.FontBold = isBold;
          return this;
      }

      /// <summary>
      /// Sets the italic flag
      /// </summary>
      /// <param name="isItalic"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetItalic (bool isItalic = true)
      {
          Formatting.FontItalic = isItalic;
          return this;
      }

      /// <summary>
      /// Sets the oblique flag
      /// </summary>
      /// <param name="isOblique"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetOblique (bool isOblique = true)
      {
          Formatting.FontOblique = isOblique;
          return this;
      }

    /// <summary>
    /// Sets the strikethrough for the element
    /// </summary>
    /// <returns></returns>
      public FormattedTextElementBuilder SetStrikethrough ()
      {
          Formatting.FontStrikethrough = Stroke.Solid;
          // Keeps a strikethrough colour that was set earlier and otherwise falls back to the
          // current font colour. That colour may itself be unset.
          Formatting.FontStrikethroughColor = Formatting.FontStrikethroughColor ?? Formatting.FontColor;
          return this;
      }

    /// <summary>
    /// Sets the strikethrough for the element
    /// </summary>
    /// <param name="strikethroughStyle"></param>
    /// <param name="strikethroughColor"></param>
    /// <returns></returns>
      public FormattedTextElementBuilder SetStrikethrough (Stroke strikethroughStyle, Color strikethroughColor)
      {
          Formatting.FontStrikethrough = strikethroughStyle;
          Formatting.FontStrikethroughColor = strikethroughColor;
          return this;
      }

    public FormattedTextElementBuilder SetStrikethroughColor(Color strikethroughColor)
    {
        Formatting.FontStrikethroughColor = strikethroughColor;
        return this;
    }

    public FormattedTextElementBuilder SetStrikethroughStroke(Stroke strikethroughStroke)
    {
        Formatting.FontStrikethrough = strikethroughStroke;
        return this;
    }

    /// <summary>
    /// Sets the font name and the font size
    /// </summary>
    /// <param name="fontName"></param>
    /// <param name="fontSize"></param>
    /// <returns></returns>
    public FormattedTextElementBuilder SetFont (string fontName, float fontSize)
      {
          Formatting.FontName = fontName;
          Formatting.FontSize = fontSize;
          return this;
      }

      /// <summary>
      /// Sets the underlining
      /// </summary>
      /// <param name="underline"></param>
      /// <param name="underlineColor"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetUnderline (Stroke underline, Color underlineColor)
      {
          Formatting.FontUnderline = underline;
          Formatting.FontUnderlineColor = underlineColor;
          return this;
      }

      /// <summary>
      /// Sets the underlining
      /// </summary>
      /// <returns></returns>
      public FormattedTextElementBuilder SetUnderline ()
      {
          // Same rule as FontBuilder.SetUnderline: a stroke already chosen is kept and only None
          // becomes Solid.
          Formatting.FontUnderline = Formatting.FontUnderline == Stroke.None ? Stroke.Solid : Formatting.FontUnderline;
          // Uses the font colour only when no underline colour was set, so calling
          // SetUnderlineColor first is kept.
          Formatting.FontUnderlineColor = Formatting.FontUnderlineColor ?? Formatting.FontColor;
          return this;
      }

      /// <summary>
      /// Sets the underline stroke
      /// </summary>
      /// <param name="underline"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetUnderlineStroke (Stroke underline)
      {
          Formatting.FontUnderline = underline;
          // The stroke is always replaced, but the colour is filled in only when it is missing.
          Formatting.FontUnderlineColor = Formatting.FontUnderlineColor ?? Formatting.FontColor;
          return this;
      }

      /// <summary>
      /// Sets the underline color
      /// </summary>
      /// <param name="underlineColor"></param>
      /// <returns></returns>
      public FormattedTextElementBuilder SetUnderlineColor (Color underlineColor)
      {
          Formatting.FontUnderlineColor = underlineColor;
          return this;
      }

      [PublicAPI]
    internal FormattedTextElementBuilder ApplyStyle(NewStyle style)
    {
        // Wraps the style in a new StyleBuilder, which replaces any style builder applied before.
        this.StyleBuilder = Builder.StyleBuilder.New (style);
        return this;
    }
  }
}
