/*
 * Returns the Moneda rows from the local database. When the table is empty it runs
 * SyncGrupoProductos and reads the table again only if that reports true; otherwise it returns an
 * empty list.
 */
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace BraneVel.Repositories
{
    public class MonedaRepositories : IMonedaRepositories
    {
        private DatabaseContext _databaseContext;
        private ISyncRepositories _syncRepository;

        public MonedaRepositories(DatabaseContext databaseContext,ISyncRepositories syncRepositories)
        {
            _databaseContext = databaseContext;
            _syncRepository = syncRepositories;
        }

        public async Task<ICollection<Moneda>> GetMonedas()
        {
            List<Moneda> listado = new List<Moneda>();
            List<Moneda> _listado = await _databaseContext.GetItemsAsync<Moneda>();
            if (_listado.Count == 0)
            {
                var syncexec = await _syncRepository.SyncGrupoProductos();
                if (syncexec)
                    listado.AddRange(await _databaseContext.GetItemsAsync<Moneda>());
            }
            else
                listado.AddRange(_listado);

            return listado;
        }
    }
}
