/*
 * Wraps one SQLite async connection with generic helpers that read, filter, find, insert, update
 * and delete rows of the app's model tables. Each helper takes the table from the type argument T
 * and passes it to SQLite-net. The constructor blocks on InicializarTablas, which creates every
 * table and seeds a single Configuracion row when that table is empty. That seeding means later
 * code can always read a settings row. Exceptions from any step are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaldaLio.Interfaces;
using GaldaLio.Models;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GaldaLio
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class DatabaseContext
    {
        /// <summary>
        /// Supplied by the caller and used by every method; nothing here opens or closes it.
        /// </summary>
        readonly SQLiteAsyncConnection connection;

        public DatabaseContext(SQLiteAsyncConnection _connection)
        {
            connection = _connection;
            // The constructor waits until the tables and the default settings row exist, so a caller
            // can query straight after it, and a failure is thrown here.
            Task.Run(async () => await InicializarTablas()).GetAwaiter().GetResult();
        }

        private async Task InicializarTablas()
        {
            try
            {
                await connection.CreateTableAsync<Cliente>();
                // Configuracion must exist before the seed check below reads it.
                await connection.CreateTableAsync<Models.Configuracion>();
                // The seed runs only on an empty table. On a fresh database the count is 0, so one
                // row is inserted with Loggeado false, CorrelativoPedido 0 and today's date. Later
                // starts find that row and skip the insert.
                var items = await GetItemsAsync<Models.Configuracion>();
                if (items.Count == 0)
                    await SaveItemAsync(new Models.Configuracion()
                    {
                        Loggeado = false,
                        CorrelativoPedido = 0,
                        TipoCalculoIva = 0,
                        UltimaActualizacion = DateTime.Today,
                        VersionProductos = ""
                    }, true);
                await connection.CreateTableAsync<GrupoProducto>();
                await connection.CreateTableAsync<Pedido>();
                await connection.CreateTableAsync<PedidoDetalle>();
                await connection.CreateTableAsync<TempPedido>();
                await connection.CreateTableAsync<TempPedidoDetalle>();
                await connection.CreateTableAsync<Producto>();
                await connection.CreateTableAsync<Zona>();
                await connection.CreateTableAsync<Marca>();
                await connection.CreateTableAsync<Cobro>();
                await connection.CreateTableAsync<CobroDetalle>();
                await connection.CreateTableAsync<CobroDetalleActual>();
                await connection.CreateTableAsync<TempCobro>();
                await connection.CreateTableAsync<TempCobroDetalle>();
                await connection.CreateTableAsync<FormaCobro>();
                await connection.CreateTableAsync<Moneda>();
            }
            catch (Exception e)
            {
                throw;
            }
        }
        public async Task<List<T>> GetItemsAsync<T>() where T : new()
        {
            try
            {
                // Creating the table first makes reading any T, even one not created at startup,
                // return an empty list rather than fail on a missing table.
                await connection.CreateTableAsync<T>();
                return await connection.Table<T>().ToListAsync();
            }
            catch (Exception e)
            {

                throw;
            }
        }
        public async Task<List<T>> FilterItemsAsync<T>(string table, string condition) where T : new()
        {
            // Both table and condition are pasted into the SQL text as given, so condition must be
            // a complete WHERE expression, for example "Sincronizado = 0".
            return await connection.QueryAsync<T>("SELECT * FROM " + table + " WHERE " + condition);
        }
        public async Task<T> GetItemAsync<T>(long id) where T : new()
        {
            // Looks up the row by T's primary key; when no row matches, the result is null.
            return await connection.FindAsync<T>(id);
        }

        public async Task<int> SaveItemAsync<T>(T item, bool isInsert) where T : new()
        {
            try
            {
                // Returns the count of affected rows; an insert into an AutoIncrement key also
                // writes the new id back onto item.
                if (isInsert)
                    return await connection.InsertAsync(item);
                else
                    return await connection.UpdateAsync(item);
            }
            catch (Exception e)
            {
                throw;
            }
        }
        /// <summary>
        /// Removes every row of T's table and returns how many were deleted.
        /// </summary>
        public async Task<int> CleanTable<T>()
        {
            return await connection.DeleteAllAsync<T>();
        }
        public async Task<int> CleanTableProducts()
        {
            int cuenta = 0;
            // The two deletion counts are summed, so 3 groups and 40 products give 43.
            cuenta += await connection.DeleteAllAsync<GrupoProducto>();
            cuenta += await connection.DeleteAllAsync<Producto>();
            return cuenta;
        }
        public async Task<int> DeleteItemAsync<T>(T item) where T : new()
        {
            return await connection.DeleteAsync(item);
        }
    }
}
