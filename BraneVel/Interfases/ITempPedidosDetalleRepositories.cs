using GaldaLio.Models;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
    /// <summary>
    /// Lines of the draft order.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ITempPedidosDetalleRepositories : ICrud<TempPedidoDetalle, long>
    {
    }
}
