/*
 * Holds one outline entry's caption, page number, position, nesting level and two inner objects
 * while it is assembled. Build copies every value into a new OutlineElement. FromElement copies an
 * existing element's values back into a builder, which is how OutlineBuilder.FromOutline rebuilds
 * its entries. Level and PageNumber are unsigned, so negative values cannot be stored.
 */
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Fields;
namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class OutlineElementBuilder : IParagraphElementBuilder
	{	
		private OutlineElementBuilder() { }

		public static OutlineElementBuilder New()
		{
			return new OutlineElementBuilder();
		}

		internal static OutlineElementBuilder FromElement (OutlineElement element)
		{
			return new OutlineElementBuilder()
				.SetCaption(element.Caption)
				.SetPageNumber(element.PageNumber)
				.SetLeft(element.Left)
				.SetTop(element.Top)
				.SetLevel(element.Level)
                .SetInnerDestination(element.InnerDestination)
				.SetInnerOutline(element.InnerOutline);

		}

		public uint PageNumber { get; private set; }

		public OutlineElementBuilder SetPageNumber(uint page)
		{
			PageNumber = page;
			return this;
		}

		public uint Level { get; private set; }
		public OutlineElementBuilder SetLevel(uint level)
		{
			Level = level;
			return this;
		}

		public float Top { get; private set; }
		public OutlineElementBuilder SetTop(float top)
		{
			Top = top;
			return this;
		}

		public float Left { get; private set; }
		public OutlineElementBuilder SetLeft(float left)
		{
			Left = left;
			return this;
		}

		public string Caption { get; private set; }
		public OutlineElementBuilder SetCaption(string caption)
		{
			Caption = caption;
			return this;
		}

		/// <summary>
		/// Both inner values are typed as object and passed through unchanged; this builder never
		/// inspects them.
		/// </summary>
		internal object InnerOutline { get; private set; }
		internal object InnerDestination { get; private set; }

		internal OutlineElementBuilder SetInnerOutline(object innerOutline)
		{
			InnerOutline = innerOutline;
			return this;
		}

        internal OutlineElementBuilder SetInnerDestination(object innerDestination)
        {
            InnerDestination = innerDestination;
            return this;
        }

        /// <summary>
        /// Each field maps one to one, so an element passed through FromElement and then Build
        /// comes back with the same values, and the inner objects are the same references.
        /// </summary>
        internal ParagraphElement Build()
		{
			return new OutlineElement
			{
				Caption = Caption,
				Left = Left,
				Top = Top,
				Level = Level,
				PageNumber = PageNumber,
                InnerDestination = InnerDestination,
                InnerOutline = InnerOutline
			};
		}
	}
}
