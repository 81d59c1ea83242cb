/*
 * Declares three sync operations: two report success as bool, and the post returns a SyncRequest.
 */
using GaldaLio.ModelMemory;
using GaldaLio.Models;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface ISyncRepositories
	{
		Task<bool> SyncGrupoProductos();

		Task<bool> SyncClientes();

		Task<SyncRequest> SyncPost();


	}
}
