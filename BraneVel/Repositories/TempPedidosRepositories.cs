/*
 * Stores draft orders (TempPedido) and their lines through a shared DatabaseContext, keeps the
 * Cliente tied to a draft in step with it, and turns the draft into a final Pedido with
 * PedidoDetalle rows. The customer methods look up Cliente by IdCliente, save it, copy its
 * IdCliente onto the draft and only then save the draft, so the customer save must come first.
 * CrearPedidoDesdeTempPedido reads the drafts and the Configuracion row, bumps the order counter,
 * writes the Pedido and its lines, then empties both draft tables. The flag passed to
 * SaveItemAsync is true where a new row is written and false for an existing one.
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
    public  class TempPedidosRepositories : ITempPedidosRepositories
    {
        /// <summary>
        /// Every method reads and writes through this one context; the class keeps no other state.
        /// </summary>
        DatabaseContext _context;
        public TempPedidosRepositories(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }
        /// <summary>
        /// Inserts when IdPedido is 0 and updates otherwise; the object is returned as passed in.
        /// </summary>
        public async Task<TempPedido> ActualizarPedido(TempPedido obj)
        {

            bool estainsertandopedido = false;

            // An IdPedido of 0 marks a draft never stored, e.g. IdPedido 0 is inserted while
            // IdPedido 5 is updated in place.
            if (obj.IdPedido == 0)
                estainsertandopedido = true;
            
            await _context.SaveItemAsync<TempPedido>(obj, estainsertandopedido);

            return obj;
        }

        /// <summary>
        /// Upserts the customer from the draft's customer fields, copies the resulting IdCliente
        /// back onto the draft, then saves the draft.
        /// </summary>
        public async Task<TempPedido> CrearOActualizarCliente(TempPedido obj)
        {
            // The filter is built by string concatenation of the numeric IdCliente.
            var clientes = await _context.FilterItemsAsync<Cliente>("Cliente", "idcliente=" + obj.IdCliente);
            // If several customers match, only the first is changed; no match sends the code down
            // the insert branch.
            var cliente = clientes.FirstOrDefault();
            bool estainsertando = false;
            bool estainsertandopedido = false;

           
                // Both branches set CoordenadasValidadas to false and Origen to 0, so any save
                // from a draft marks the coordinates as unchecked again.
                if (cliente == null)
                {
                    cliente = new Cliente
                    {
                        Direccion = obj.Direccion,
                        Email = obj.Email,
                        RazonSocial = obj.RazonSocial,
                        Rif = obj.Rif,
                        Telefono = obj.Telefono,
                        Latitud = obj.Latitud,
                        Longitud = obj.Longitud,
                        CoordenadasValidadas = false,
                        Origen = 0,
                        Status = 0,
                        UltimaModificacion = DateTime.Now,
                        PersonaContacto = obj.PersonaContacto,
                        Observaciones = obj.Observaciones,
                        IdInterno = obj.IdInterno,
                        IdZona = obj.IdZona,
                        IdClienteServidor = obj.IdClienteServidor

                    };
                    estainsertando = true;
                }
                else
                {
                    cliente.Direccion = obj.Direccion;
                    cliente.Email = obj.Email;
                    cliente.RazonSocial = obj.RazonSocial;
                    cliente.Rif = obj.Rif;
                    cliente.Telefono = obj.Telefono;
                    cliente.Latitud = obj.Latitud;
                    cliente.Longitud = obj.Longitud;
                    cliente.CoordenadasValidadas = false;
                    cliente.Origen = 0;
                    // An updated customer gets Status 1, while a newly created one gets Status 0.
                    cliente.Status = 1;
                    cliente.UltimaModificacion = DateTime.Now;
                    cliente.Observaciones = obj.Observaciones;
                    cliente.PersonaContacto = obj.PersonaContacto;
                    cliente.IdInterno = obj.IdInterno;
                    cliente.IdZona = obj.IdZona;
                    cliente.IdClienteServidor = obj.IdClienteServidor;
                }


                await _context.SaveItemAsync<Cliente>(cliente, estainsertando);

                // IdCliente is read after the save, so this relies on the save filling the key on
                // insert.
                obj.IdCliente = cliente.IdCliente;
            // The draft is inserted or updated by the same IdPedido test as ActualizarPedido,
            // after its IdCliente has been set.
            if (obj.IdPedido == 0)
                estainsertandopedido = true;
            
                await _context.SaveItemAsync<TempPedido>(obj, estainsertandopedido);

            
            return obj;
        }

        /// <summary>
        /// Turns the draft order and its lines into a Pedido with PedidoDetalle rows and clears the
        /// drafts; throws only if no Configuracion row exists.
        /// </summary>
        public async Task<bool> CrearPedidoDesdeTempPedido()
        {

            // Every draft line is loaded, not only those of one header, and all of them are
            // attached to the new Pedido.
            var temps = await _context.GetItemsAsync<TempPedido>();
            var tempsdetail = await _context.GetItemsAsync<TempPedidoDetalle>();
            var configs = await _context.GetItemsAsync<Configuracion>();
            var config = configs.First();
            // The counter is raised in memory before it is copied into Correlativo, e.g. a stored
            // 41 gives this Pedido the number 42.
            config.CorrelativoPedido += 1;
            // With no draft header an empty TempPedido is used, so a Pedido is still written with
            // default header values and the next number.
            var temp = temps.FirstOrDefault();
            
            if (temp==null)
            {
                temp = new TempPedido();
            }

            // Most header values are copied from the draft, but the vendor fields come from
            // Configuracion and TotalSolicitado is recomputed from the lines, e.g. line totals of
            // 12.00 and 8.50 give 20.50.
            var ped = new Pedido
            {
                BaseImponible1 = temp.BaseImponible1,
                BaseImponible2 = temp.BaseImponible2,
                BaseImponible3 = temp.BaseImponible3,
                CantidadProductos = temp.CantidadProductos,
                CantidadRegistros = temp.CantidadRegistros,
                Correlativo = config.CorrelativoPedido,
                Exento = temp.Exento,
                FechaPedido = DateTime.Now,
                IdCliente = temp.IdCliente,
                RazonSocial = temp.RazonSocial,
                Direccion = temp.Direccion,
                Email = temp.Email,
                Rif = temp.Rif,
                Telefono = temp.Telefono,
                IdVendedor = config.IdVendedor,
                NombreVendedor = config.NombreVendedor,
                NroVendedor = config.NroVendedor,
                Sincronizado = false,
                TotalConfirmado = temp.TotalConfirmado,
                IdPedido = temp.IdPedido,
                TotalSolicitado = tempsdetail.Sum(x => x.PrecioTotalSolicitado),
                ValorIva1 = temp.ValorIva1,
                ValorIva2 = temp.ValorIva2,
                ValorIva3 = temp.ValorIva3,
                IdInterno = temp.IdInterno
            };

            // The configuration is saved before the Pedido, so a failed Pedido save still consumes
            // the order number.
            await _context.SaveItemAsync<Configuracion>(config, false);
            await _context.SaveItemAsync<Pedido>(ped, true);
            
            


            // All Pedido rows are read back after the save so the new row's IdPedido can be found.
            var peds = await _context.GetItemsAsync<Pedido>();
            // The new Pedido is found as the one with the highest IdPedido; every line is attached
            // to it.
            var pedsOrden = peds.OrderByDescending(x => x.IdPedido);




            // Each line is copied field by field with StatusSync fixed at 1. pedsOrden is a
            // deferred sort over the list already loaded, so First() runs again for each line but
            // returns the same Pedido every time.
            foreach (var tempdetail in tempsdetail)
            {
                var peddet = new PedidoDetalle
                {
                    BaseImponible = tempdetail.BaseImponible,
                    CantidadConfirmada = tempdetail.CantidadConfirmada,
                    CantidadSolicitada = tempdetail.CantidadSolicitada,
                    DescripcionProducto = tempdetail.DescripcionProducto,
                    FechaSync = tempdetail.FechaSync,
                    IdEmpresa = tempdetail.IdEmpresa,
                    IdGrupo = tempdetail.IdGrupo,
                    IdPedido = pedsOrden.First().IdPedido,
                    IdProducto = tempdetail.IdProducto,
                    PrecioTotalConfirmado = tempdetail.PrecioTotalConfirmado,
                    PrecioTotalSolicitado = tempdetail.PrecioTotalSolicitado,
                    PrecioUnitario = tempdetail.PrecioUnitario,
                    StatusSync = 1,
                    TipoIva = tempdetail.TipoIva,
                    ValorIva = tempdetail.ValorIva,
                    CodigoProducto = tempdetail.CodigoProducto,
                    Presentacion = tempdetail.Presentacion
                };
                await _context.SaveItemAsync<PedidoDetalle>(peddet, true);
            }
            // If this method is run again before this point is reached, the drafts are still there
            // and a second Pedido with the next number would be written.
            await _context.CleanTable<TempPedido>();
            await _context.CleanTable<TempPedidoDetalle>();

            return true;
        }

        /// <summary>
        /// Creates the customer only if none matches IdCliente, and always inserts the draft.
        /// Unlike CrearOActualizarCliente it never updates an existing customer.
        /// </summary>
        public async Task<TempPedido> Create(TempPedido obj)
        {

            // Same customer lookup as in CrearOActualizarCliente, built from the draft's
            // IdCliente.
            var clientes = await _context.FilterItemsAsync<Cliente>("Cliente", "idcliente=" + obj.IdCliente);
            var cliente = clientes.FirstOrDefault();


         

            // When a customer already matches, none of its fields are touched and the draft keeps
            // the IdCliente it came with.
            if (cliente == null)
            {
                // Unlike the customer built in CrearOActualizarCliente, this one does not receive
                // IdClienteServidor from the draft.
                var clientenuevo = new Cliente
                {
                    Direccion = obj.Direccion,
                    Email = obj.Email,
                    RazonSocial = obj.RazonSocial,
                    Rif = obj.Rif,
                    Telefono = obj.Telefono,
                    Latitud = obj.Latitud,
                    Longitud = obj.Longitud,
                    CoordenadasValidadas = false,
                    Origen = 0,
                    Status = 0,
                    UltimaModificacion = DateTime.Now,
                    PersonaContacto = obj.PersonaContacto,
                    Observaciones = obj.Observaciones,
                    IdInterno = obj.IdInterno,
                    IdZona = obj.IdZona

                };

                await _context.SaveItemAsync<Cliente>(clientenuevo, true);

                // IdCliente is read after the insert, so this relies on the save filling in the
                // new key.
                obj.IdCliente = clientenuevo.IdCliente;
            }

            // The draft is always inserted here, whatever its IdPedido, so Create is meant for
            // drafts not yet stored.
            await _context.SaveItemAsync<TempPedido>(obj, true);


            return obj;
        }

        /// <summary>
        /// Drafts cannot be removed one by one through this method; CrearPedidoDesdeTempPedido
        /// clears them as a whole table.
        /// </summary>
        public Task<bool> Delete(long Id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns whatever GetItemAsync returns for an unknown Id.
        /// </summary>
        public async Task<TempPedido> Get(long Id)
        {
            return await _context.GetItemAsync<TempPedido>(Id);
        }

        public async Task<ICollection<TempPedido>> Gets()
        {
            return await _context.GetItemsAsync<TempPedido>();
        }

        public async Task<TempPedido> Update(TempPedido obj)
        {
            // Update always saves as an existing row and does not touch the customer, unlike
            // ActualizarPedido, which can also insert.
            await _context.SaveItemAsync<TempPedido>(obj, false);

            return obj;
        }
    }
}
