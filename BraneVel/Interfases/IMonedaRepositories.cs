/*
 * Declares a single asynchronous read returning a collection of Moneda, without the ICrud members.
 */
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface IMonedaRepositories
	{
		Task<ICollection<Moneda>> GetMonedas();
	}
}
