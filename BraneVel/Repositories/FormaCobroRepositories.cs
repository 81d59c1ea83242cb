/*
 * Builds the list of payment forms: a placeholder entry with Id 0 first, then the FormaCobro rows
 * from the local database. When the table is empty it asks the sync repository to fetch data and
 * reads the table again.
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
    public class FormaCobroRepositories : IFormaCobroRepositories
    {
        private DatabaseContext _databaseContext;
        private ISyncRepositories _syncRepository;

        public FormaCobroRepositories(DatabaseContext databaseContext,ISyncRepositories syncRepositories)
        {
            _databaseContext = databaseContext;
            _syncRepository = syncRepositories;
        }

        public async  Task<ICollection<FormaCobro>> GetFormasCobro()
        {
            List<FormaCobro> listado = new List<FormaCobro>();
            // The placeholder always sits at index 0, so the result holds at least one item even
            // when nothing is stored and the sync fails.
            listado.Add(new FormaCobro() { Descripcion="Seleccione una forma de pago",DescripcionAdicional = "Nombre", Id = 0, IdMoneda = 1, SimboloMoneda = "$",NombreMoneda="Dolar"});
            List<FormaCobro> _listado = await _databaseContext.GetItemsAsync<FormaCobro>();
            if (_listado.Count == 0)
            {
                // On an empty table SyncGrupoProductos runs, and the table is read again only when
                // it reports true; on false only the placeholder is returned.
                var syncexec = await _syncRepository.SyncGrupoProductos();
                if (syncexec)
                    listado.AddRange(await _databaseContext.GetItemsAsync<FormaCobro>());
            }
            else
                listado.AddRange(_listado);

            return listado;
        }
    }
}
