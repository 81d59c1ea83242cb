using System;

namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum Stroke
	{
		None,
		Solid,
		Dashed,
		Dotted,
		Double,
		/// <summary>
		/// Another name of <see cref="Solid"/>.
		/// </summary>
		Single = Solid
	}
}
