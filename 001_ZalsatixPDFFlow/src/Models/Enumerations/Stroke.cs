using System;

namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum Stroke
	{
		None,
		Solid,
		Dashed,
		Dotted,
		Double
	}
}
