/*
 * Reads the PedidoDetalle rows of one Pedido from the shared DatabaseContext by filtering the
 * PedidoDetalle table on its idpedido column.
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
    public class PedidosDetalleRepositories : IPedidosDetalleRepositories
    {
        private DatabaseContext _context;
        public PedidosDetalleRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }
        public Task<PedidoDetalle> Create(PedidoDetalle obj)
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> Delete(long Id)
        {
            throw new System.NotImplementedException();
        }

        public Task<PedidoDetalle> Get(long Id)
        {
            throw new System.NotImplementedException();
        }

        public Task<ICollection<PedidoDetalle>> Gets()
        {
            throw new System.NotImplementedException();
        }

        public async Task<ICollection<PedidoDetalle>> GetsDetallesByIdPedido(long IdPedido)
        {
            // All matching rows come back; IdPedido 12 gives the filter "idpedido=12", and an
            // order without details gives no rows from this filter.
            return await _context.FilterItemsAsync<PedidoDetalle>("PedidoDetalle", "idpedido=" + IdPedido.ToString());
        }

        public Task<PedidoDetalle> Update(PedidoDetalle obj)
        {
            throw new System.NotImplementedException();
        }
    }
}
