/*
 * CRUD contract for Cliente keyed by long, plus lookups of one client by rif or by server id, and
 * a Zona list.
 */
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface IClienteRepositories : ICrud<Cliente, long>
	{
		Task<ICollection<Zona>> GetZonas();
		Task<Cliente> GetByRif(string rif);
		Task<Cliente> GetByIdClienteServidor(string idClienteServidor);


	}
}
