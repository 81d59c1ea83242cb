/*
 * Declares two sign-in paths returning a Vendedor, one given an HttpClient by the caller and one
 * without, plus password change and logout.
 */
using GaldaLio.Models;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
	[Preserve(AllMembers = true)]
	public interface ILoginRepositories
	{
		Task<Vendedor> Login(string Email, string Password, HttpClient httpClient);
		Task<Vendedor> LoginLocalData(string Email, string Password);

		Task<bool> ChangePassword(string OldPassword, string NewPassword);

		Task<bool> Logout();
    }
}
