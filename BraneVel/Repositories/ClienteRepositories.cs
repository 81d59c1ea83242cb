/*
 * Stores and looks up Cliente rows in the shared DatabaseContext, and also reads every Zona row.
 * Each lookup builds a filter text for FilterItemsAsync and keeps only the first match, so any
 * further matches are ignored. Delete relies on Get to decide whether there is anything to remove.
 */
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class ClienteRepositories : IClienteRepositories
    {
        private DatabaseContext _context;

        public ClienteRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }

        public async Task<Cliente> Create(Cliente obj)
        {
            // Create passes true to SaveItemAsync where Update passes false, and returns the same
            // object it was given.
            await _context.SaveItemAsync(obj, true);

            return obj;
        }

        public async Task<bool> Delete(long Id)
        {
            // When no row has this IdCliente, Delete returns false without touching the database;
            // otherwise it deletes the row it found and returns true.
            Cliente cliente = await Get(Id);
            if (cliente == null)
                return false;

            await _context.DeleteItemAsync(cliente);

            return true;
        }

        public async Task<Cliente> Get(long Id)
        {
            // Id is a long, so the filter holds only digits and possibly a minus sign; Id 42 gives
            // "IdCliente=42".
            List<Cliente> cliente = await _context.FilterItemsAsync<Cliente>("Cliente", "IdCliente=" + Id.ToString());

            return cliente.FirstOrDefault();
        }

        public async Task<Cliente> GetByRif(string rif)
        {
            // Null becomes an empty string and each single quote is doubled so the value stays
            // inside the quoted literal; "O'Neil" gives Rif='O''Neil'.
            List<Cliente> cliente = await _context.FilterItemsAsync<Cliente>("Cliente", "Rif='"+(rif ?? "").Replace("'", "''")+"'");

            return cliente.FirstOrDefault();
        }

        public async Task<Cliente> GetByIdClienteServidor(string idClienteServidor)
        {
            // Same quoting as GetByRif, applied to the server-side id stored as text.
            List<Cliente> cliente = await _context.FilterItemsAsync<Cliente>("Cliente", "IdClienteServidor='" + (idClienteServidor ?? "").Replace("'", "''") + "'");

            return cliente.FirstOrDefault();
        }

        public async Task<ICollection<Cliente>> Gets()
        {
            return await _context.GetItemsAsync<Cliente>();
        }

        public async Task<ICollection<Zona>> GetZonas()
        {
            return await _context.GetItemsAsync<Zona>();
        }

        public async Task<Cliente> Update(Cliente obj)
        {
            await _context.SaveItemAsync(obj, false);
            return obj;
        }

        
    }
}
