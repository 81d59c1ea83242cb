/*
 * Reads, saves and deletes Pedido records in the shared DatabaseContext. Deleting a Pedido also
 * deletes every PedidoDetalle whose IdPedido matches, so an order and its lines are removed
 * together.
 */
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class PedidosRepositories : IPedidosRepositories
    {
        private DatabaseContext _context;
        public PedidosRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }
        public Task<Pedido> Create(Pedido obj)
        {
            throw new System.NotImplementedException();
        }

        public async Task<bool> Delete(long Id)
        {

            Pedido pedido = await _context.GetItemAsync<Pedido>(Id); 
            await _context.DeleteItemAsync(pedido);
            // Details are matched by the Id argument after the header is already deleted, so
            // removing the header first does not hide them.
            List<PedidoDetalle> detalles = await _context.FilterItemsAsync<PedidoDetalle>("PedidoDetalle", "IdPedido = " + Id.ToString());
            foreach (PedidoDetalle item in detalles)
            {
                await _context.DeleteItemAsync(item);
            }
            // True whenever nothing threw; no check is made that the Pedido existed.
            return true;
        }

        public async Task<Pedido> Get(long Id)
        {
            return await _context.GetItemAsync<Pedido>(Id);
        }

        public async Task<ICollection<Pedido>> Gets()
        {

            return await _context.GetItemsAsync<Pedido>();

        }

        public async Task<Pedido> Update(Pedido obj)
        {
            await _context.SaveItemAsync(obj, false);
            return obj;
        }
    }
}
