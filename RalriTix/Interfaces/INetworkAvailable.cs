using System.Threading.Tasks;

namespace RalriTix.Interfaces
{
    /// <summary>
    /// Platform check of whether the company server can be reached now.
    /// </summary>
    public interface INetworkAvailable
    {
        Task<bool> IsNetworkAvailable();
    }
}
