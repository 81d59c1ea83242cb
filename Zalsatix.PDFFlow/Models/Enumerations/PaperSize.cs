/*
 * Paper size names. Undefined is zero, so an unset PaperSize field holds Undefined.
 */
namespace Zalsatix.PDFFlow.Models.Enumerations
{
	public enum PaperSize
	{
		Undefined,
		A0,
		A1,
		A2,
		A3,
		A4,
		A5,
		B0,
		B1,
		B2,
		B3,
		B4,
		B5,
		B6,
		C0,
		C1,
		C2,
		C3,
		C4,
		C5,
		C6,
		HalfLetter,
		Letter,
		Legal,
		JuniorLegal,
		Ledger
	}
}
