/*
 * CRUD contract for PedidoDetalle keyed by long, plus a lookup of the details belonging to one
 * IdPedido.
 */
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface IPedidosDetalleRepositories : ICrud<PedidoDetalle, long>
	{
		Task<ICollection<PedidoDetalle>> GetsDetallesByIdPedido(long IdPedido);
	}
}
