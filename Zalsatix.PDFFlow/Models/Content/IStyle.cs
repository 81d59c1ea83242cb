/*
 * Mutable style settings. BackColor and Border are declared nullable, while Font, Padding and
 * Margin are not.
 */
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Models.Content
{
    internal interface IStyle
	{
		FontBuilder Font { get; set; }
		Color? BackColor { get; set; }
		Box Padding { get; set; }
		Box Margin { get; set; }
		Border? Border { get; set; }
	}
}
