/*
 * Inheritance choice between the parent's value and the default one.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum Inherit
	{
		Parent, 
		Default
	}
}
