/*
 * Wraps the shared DatabaseContext for Producto rows, with read helpers for products and product
 * groups plus create, read, update and delete calls that forward straight to the context. Create
 * and Update pass the same object to SaveItemAsync, differing only in the flag (true for Create,
 * false for Update), and both return that object.
 */
#region Directivas
using AutoMapper;
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
#endregion

namespace BraneVel.Repositories
{
    /// <summary>
    /// Preserve keeps every member of this class from being stripped by the Xamarin linker.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ProductoRepositories : IProductoRepositories
    {
        private DatabaseContext _databaseContext;

        public ProductoRepositories(DatabaseContext databaseContext)
        {
            try
            {
                _databaseContext = databaseContext;
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<ICollection<Producto>> ObtenerProductosMemoria()
        {
            try
            {
                return await _databaseContext.GetItemsAsync<Producto>();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<ICollection<GrupoProducto>> ObtenerGruposMemoria()
        {
            try
            {
                return await _databaseContext.GetItemsAsync<GrupoProducto>();
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Unlike Update, any exception from the save is swallowed and reported as false, so
        /// callers must check the result rather than catch.
        /// </summary>
        public async Task<bool> ActualizarProducto(Producto producto)
        {
            try {                
                await _databaseContext.SaveItemAsync<Producto>(producto,false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<ICollection<Producto>> Gets()
        {
            return await _databaseContext.GetItemsAsync<Producto>();
        }

        public async Task<Producto> Get(long Id)
        {
            return await _databaseContext.GetItemAsync<Producto>(Id);
        }

        public async Task<Producto> Create(Producto obj)
        {
            await _databaseContext.SaveItemAsync(obj, true);
            return obj;
        }

        public async Task<Producto> Update(Producto obj)
        {
            await _databaseContext.SaveItemAsync(obj, false);
            return obj;
        }

        /// <summary>
        /// Loads the row first and passes it to DeleteItemAsync; a result of true only means no
        /// exception was thrown.
        /// </summary>
        public async Task<bool> Delete(long Id)
        {
            await _databaseContext.DeleteItemAsync(await _databaseContext.GetItemAsync<Producto>(Id));
            return true;
        }
    }
}
