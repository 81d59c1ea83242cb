/*
 * Repository for TempPedidoDetalle rows over the shared DatabaseContext. Only Gets does any work:
 * it returns the stored rows through GetItemsAsync. Create, Get, Update and Delete each throw
 * NotSupportedException, so callers can read these rows here but must change them some other way.
 */
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class TempPedidosDetalleRepositories : ITempPedidosDetalleRepositories
    {
        DatabaseContext _context;
        public TempPedidosDetalleRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }

        /// <summary>
        /// Throws on every call, so no TempPedidoDetalle can be written through this class.
        /// </summary>
        public Task<TempPedidoDetalle> Create(TempPedidoDetalle obj)
        {
            throw new NotSupportedException();
        }

        public Task<bool> Delete(long Id)
        {
            throw new NotSupportedException();
        }

        public Task<TempPedidoDetalle> Get(long Id)
        {
            throw new NotSupportedException();
        }

        public async Task<ICollection<TempPedidoDetalle>> Gets()
        {
            return await _context.GetItemsAsync<TempPedidoDetalle>();
        }

        public Task<TempPedidoDetalle> Update(TempPedidoDetalle obj)
        {
            throw new NotSupportedException();
        }
    }
}
