/*
 * Adds to the CRUD contract for TempCobroDetalle keyed by long: listing FormaCobro entries,
 * reading or modifying a CobroDetalleActual from an ICobroDetalle, and clearing the details.
 */
using GaldaLio.Interfaces;
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface ITempCobroDetalleRepositories : ICrud<TempCobroDetalle, long>
	{
		Task<ICollection<FormaCobro>> GetFormasCobros();

		Task<CobroDetalleActual> ModificarCobroDetalleActual(ICobroDetalle item);

		Task<CobroDetalleActual> GetCobroDetalleActual();

		Task<bool> BorrarCobrosDetalles();
	}
}
