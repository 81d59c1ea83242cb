/*
 * Builds a tab-symbol paragraph element; the private constructor makes New the only way to create
 * one.
 */
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Builder
{
	internal sealed class TabSymbolElementBuilder: IParagraphElementBuilder
	{
		private TabSymbolElementBuilder() { }

		internal static TabSymbolElementBuilder New() => new TabSymbolElementBuilder();

		internal ParagraphElement Build() => new TabSymbolElement();
	}
}
