/*
 * Pairs a value of any type with an Inherit setting; the second constructor copies both from
 * another instance.
 */
using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Builder
{
	internal class Inheritable<T>
	{
		public T Value { get; set; }

		public Inherit Inherit { get; set; }

		public Inheritable(T value, Inherit inherit)
		{
			Value = value;
			Inherit = inherit;
		}

		public Inheritable(Inheritable<T> obj)
		{
			Value = obj.Value;
			Inherit = obj.Inherit;
		}
	}
}
