/*
 * Reads the CobroDetalle rows that belong to one Cobro from the shared DatabaseContext.
 * GetCobroDetalleByIdCobro is the member that reaches the database, filtering the CobroDetalle
 * table on its idcobro column.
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
    public class CobroDetalleRepositories : ICobroDetalleRepositories
    {
        private DatabaseContext _context;
        public CobroDetalleRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }
        public Task<CobroDetalle> Create(CobroDetalle obj)
        {
            throw new NotImplementedException();
        }

        public Task<bool> Delete(long Id)
        {
            throw new NotImplementedException();
        }

        public Task<CobroDetalle> Get(long Id)
        {
            throw new NotImplementedException();
        }

        public async Task<ICollection<CobroDetalle>> GetCobroDetalleByIdCobro(long IdCobro)
        {
            // Every matching row comes back, not only the first; IdCobro 7 gives the filter
            // "idcobro=7".
            return await _context.FilterItemsAsync<CobroDetalle>("CobroDetalle", "idcobro="+ IdCobro.ToString());
        }

        public Task<ICollection<CobroDetalle>> Gets()
        {
            throw new NotImplementedException();
        }

        public Task<CobroDetalle> Update(CobroDetalle obj)
        {
            throw new NotImplementedException();
        }
    }
}
