using GaldaLio.Models;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
    /// <summary>
    /// Saved orders with their lines.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IPedidosRepositories : ICrud<Pedido, long>
    {
    }
}
