/*
 * Declares a single asynchronous read of FormaCobro entries, and does not extend ICrud.
 */
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface IFormaCobroRepositories 
	{
		Task<ICollection<FormaCobro>> GetFormasCobro();
	}
}
