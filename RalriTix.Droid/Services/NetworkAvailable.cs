using System;
using System.Net.Http;
using System.Threading.Tasks;
using BraneVel.Constants;
using RalriTix.Droid.Services;
using RalriTix.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(NetworkAvailable))]
namespace RalriTix.Droid.Services
{
    /// <summary>
    /// The server can be reached when it answers a request to its base address, whatever the
    /// status; a failed connection or a time-out means it can't.
    /// </summary>
    public class NetworkAvailable : INetworkAvailable
    {
        public async Task<bool> IsNetworkAvailable()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                    await client.GetAsync(AppConstants.RutaServicio);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
