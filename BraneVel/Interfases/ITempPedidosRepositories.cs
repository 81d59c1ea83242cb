/*
 * Contract for a TempPedido store keyed by long, adding three asynchronous order operations to the
 * ICrud members.
 */
namespace BraneVel.Interfases
{
    using GaldaLio.Models;
    using System.Threading.Tasks;
    /// <summary>
    /// AllMembers = true stops the Xamarin linker from stripping any member of this interface.
    /// </summary>
    [Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    public interface ITempPedidosRepositories : ICrud<TempPedido, long>
    {
        Task<bool> CrearPedidoDesdeTempPedido();
        Task<TempPedido> CrearOActualizarCliente(TempPedido obj);
        Task<TempPedido> ActualizarPedido(TempPedido obj);
    }
}
