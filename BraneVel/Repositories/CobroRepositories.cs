/*
 * Reads, updates and deletes Cobro records in the shared DatabaseContext. Deleting a Cobro also
 * removes the CobroDetalle rows whose IdCobro equals its Id, so a header and its lines go away
 * together.
 */
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms.Internals;
using BraneVel.Services;
using GaldaLio.ModelsRequest;
using BraneVel.Constants;
using Newtonsoft.Json;
using BraneVel.CustomExceptions;
using System.Net.Http;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class CobroRepositories : ICobroRepositories
    {
        private DatabaseContext _context;
        public CobroRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }
        public Task<Cobro> Create(Cobro obj)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Delete(long Id)
        {
            
            // The header is fetched by key and deleted before its detail rows are looked up.
            Cobro cobro = await _context.GetItemAsync<Cobro>(Id);
            await _context.DeleteItemAsync(cobro);
            // Details are matched by the Id argument rather than by the deleted object, so they
            // are still found after the header row is gone.
            List<CobroDetalle> detalles = await _context.FilterItemsAsync<CobroDetalle>("CobroDetalle", "IdCobro = " + Id.ToString());
            foreach (CobroDetalle item in detalles)
            {
                await _context.DeleteItemAsync(item);
            }
            // True whenever no call threw; nothing here checks that a Cobro with this Id existed.
            return true;
        }

        public async Task<Cobro> Get(long Id)
        {
            // Unlike Delete, which reads by key with GetItemAsync, Get filters on the Id column
            // and takes the first match.
            List<Cobro> cobro = await _context.FilterItemsAsync<Cobro>("Cobro", "Id = "+Id.ToString());
            return cobro.FirstOrDefault();
        }

        public async Task<ICollection<Cobro>> Gets()
        {
            return await _context.GetItemsAsync<Cobro>();
        }

        public async Task<Cobro> Update(Cobro obj)
        {
            await _context.SaveItemAsync(obj, false);
            return obj;
        }

        
    }
}
