/*
 * CRUD contract for Producto keyed by long, plus reads of products and product groups and a
 * product update that reports success as bool.
 */
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface IProductoRepositories : ICrud<Producto, long>
	{
		Task<ICollection<Producto>> ObtenerProductosMemoria();

		Task<ICollection<GrupoProducto>> ObtenerGruposMemoria();

		Task<bool> ActualizarProducto(Producto producto);
    }
}
