/*
 * Pulls catalog data from the sync endpoint into the local database and pushes pending local
 * records back. SyncGrupoProductos reads the stored configuration and sends its three version
 * strings and the seller id in the URL. It then rebuilds each local section the response reports
 * as changed, writes the new versions back into that same configuration object, and replaces zones
 * on every call. SyncPost gathers filtered clients, collections and orders with their detail rows
 * into one SyncRequest, posts it, and returns the server's reply deserialized as a SyncRequest.
 */
#region Directivas
using Acr.UserDialogs;
using AutoMapper;
using Newtonsoft.Json;
using BraneVel.Constants;
using BraneVel.Interfases;
using BraneVel.Services;
using GaldaLio;
using GaldaLio.ModelMemory;
using GaldaLio.Models;
using GaldaLio.ModelsResponse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
#endregion

namespace BraneVel.Repositories
{    
    [Preserve(AllMembers = true)]
    public class SyncRepositories : ISyncRepositories
    {
        private DatabaseContext _databaseContext;
        private IConfigurationRepositories _configuracionRepositories;
        private IMapper _mapper;
        private IClienteRepositories _clienteRepositories;

        public SyncRepositories(DatabaseContext databaseContext, IConfigurationRepositories configurationRepositories, IMapper mapper, IClienteRepositories clienteRepositories)
        {
            _databaseContext = databaseContext;
            _configuracionRepositories = configurationRepositories;
            _mapper = mapper;
            _clienteRepositories = clienteRepositories;
        }

        public async Task<bool> SyncGrupoProductos()
        {
            try
            {
                var configuracion = await _configuracionRepositories.Get();
                // A missing version falls back to a fixed default string so the URL always has
                // every segment; the three lines apply the same rule to each section.
                var versionproductos = string.IsNullOrWhiteSpace(configuracion.VersionProductos) ? "19900101" : configuracion.VersionProductos;
                var versionformaspago = string.IsNullOrWhiteSpace(configuracion.VersionFormaPago) ? "19900101" : configuracion.VersionFormaPago;
                var versioncliente = string.IsNullOrWhiteSpace(configuracion.VersionClientes) ? "19900101" : configuracion.VersionClientes;
                var baseruta = AppConstants.SyncGetItemsUrl;
                // The URL has the form base/productos/formaspago/clientes/IdVendedor, for example
                // base/a/b/c/7 for seller 7.
                var respuesta = await ApiService<SyncResponse, int>.Get(baseruta + "/" + versionproductos + "/" + versionformaspago + "/" + versioncliente + "/" + configuracion.IdVendedor.ToString());
                // Becomes true if any of the three versioned sections is reported as changed, even
                // when the payment-form branch only shows a toast.
                var retorno = false;

                if (!respuesta.EsMismaVersion)
                {
                    // Clears through CleanTableProducts before the loop inserts every group and
                    // its products from the response.
                    await _databaseContext.CleanTableProducts();
                    foreach (var item in respuesta.GrupoProductos)
                    {
                        await _databaseContext.SaveItemAsync<GrupoProducto>(new GrupoProducto
                        {
                            Descripcion = item.Description,
                            IdEmpresa = item.IdEmpresa,
                            IdGrupo = item.Id,
                            Orden = item.Orden
                        }, true);
                        foreach (var producto in item.Productos)
                        {
                            // Keeps the image with the highest Orden, so orders 1, 3 and 2 pick 3;
                            // with no images it is null and both image fields become empty
                            // strings.
                            var imagen = producto.ImagenProductos.OrderByDescending(x => x.Orden).FirstOrDefault();
                            // DescripcionMarca is looked up in the response's Marcas list by
                            // IdMarca and is null when no brand matches; PrecioUnidad is filled
                            // from PrecioD1.
                            await _databaseContext.SaveItemAsync<Producto>(new Producto
                            {
                                 CodigoBarra=producto.CodigoBarra,
                                 Descripcion=producto.Descripcion,
                                 DescripcionLarga=producto.DescripcionLarga,
                                 IdEmpresa=producto.IdEmpresa,
                                 IdGrupo=producto.IdGrupo,
                                 IdProducto=producto.Id,
                                 TipoIva=producto.TipoIva,
                                 SimboloUnidad=producto.SimboloUnidad,
                                 SimboloEmpaque=producto.SimboloEmpaque,
                                 Precio1=producto.Precio1,
                                 PrecioD1=producto.PrecioD1,
                                 PrecioUnidad=producto.PrecioD1,
                                 CantidadXEmpaque=producto.CantidadXEmpaque,
                                 RutaImagen=imagen != null ? imagen.AbsoluteUrlImagen : "",
                                 NombreImagen=imagen != null ? imagen.UrlImagen : "",
                                 IdMarca=producto.IdMarca,
                                 DescripcionMarca=respuesta.Marcas.FirstOrDefault(x => x.Id == producto.IdMarca)?.Descripcion
                            }, true);
                        }
                    }

                    // Only the product version and timestamp are set here; later sections update
                    // the same configuration object again, so each save carries all earlier
                    // changes.
                    configuracion.VersionProductos = respuesta.VersionProducto;
                    configuracion.UltimaActualizacion = DateTime.Now;
                    await _configuracionRepositories.Update(configuracion);
                    retorno = true;
                }

                if (!respuesta.EsMismaVersionFormaCobros)
                {
                    // When no forms are sent, the local forms and currencies stay as they are and
                    // VersionFormaPago is not advanced, so the next sync asks for them again.
                    if (respuesta.FormasCobros == null)
                    {
                        UserDialogs.Instance.Toast("No tiene configuradas formas de cobro. Comuniquese con administración");
                    }
                    else
                    {
                        // Both tables are cleared first, since the currencies are derived entirely
                        // from the forms inserted below.
                        await _databaseContext.CleanTable<FormaCobro>();
                        await _databaseContext.CleanTable<Moneda>();
                        // One Moneda row is written per distinct IdMoneda, taking the name and
                        // symbol from the first form in that group; forms with IdMoneda 1, 1 and 2
                        // produce two Moneda rows.
                        var agrupadopormoneda = respuesta.FormasCobros.GroupBy(x => x.IdMoneda);
                        foreach (var grupo in agrupadopormoneda)
                        {
                            await _databaseContext.SaveItemAsync<Moneda>(new Moneda
                            {
                                IdMoneda = grupo.Key,
                                NombreMoneda = grupo.First().NombreMoneda,
                                SimboloMoneda = grupo.First().SimboloMoneda
                            }, true);
                        }
                        foreach (var item in respuesta.FormasCobros)
                        {
                            await _databaseContext.SaveItemAsync<FormaCobro>(new FormaCobro
                            {
                                Descripcion = item.Descripcion,
                                DescripcionAdicional = item.DescripcionAdicional,
                                DescripcionAdicional2 = item.DescripcionAdicional2,
                                DescripcionAdicional3 = item.DescripcionAdicional3,
                                DescripcionAdicional4 = item.DescripcionAdicional4,
                                Id = item.Id,
                                IdMoneda = item.IdMoneda,
                                NombreMoneda = item.NombreMoneda,
                                SimboloMoneda = item.SimboloMoneda
                            }, true);
                        }
                        configuracion.VersionFormaPago = respuesta.VersionFormaCobros;
                        configuracion.UltimaActualizacion = DateTime.Now;
                        await _configuracionRepositories.Update(configuracion);
                    }
                    retorno = true;
                }

                if (!respuesta.EsMismaVersionCliente)
                {
                    var clientes = await _databaseContext.GetItemsAsync<Cliente>();
                    // A null client list is replaced with an empty one, so the loops run zero
                    // times and the client version is still advanced.
                    if (respuesta.Clientes == null)
                        respuesta.Clientes = new List<Cliente>();
                    // With an empty local table every server client is inserted directly;
                    // otherwise each one is matched by server id to decide between insert and
                    // update.
                    if (clientes.Count > 0)
                    {
                        foreach (var item in respuesta.Clientes)
                        {
                            var cliente = await _clienteRepositories.GetByIdClienteServidor(item.Id.ToString());
                            if (cliente == null)
                            {
                                item.IdClienteServidor = item.Id;
                                await _databaseContext.SaveItemAsync<Cliente>(item, true);
                            }
                            else
                            {
                                // The local IdCliente is copied onto the server record, which is
                                // then saved with the same false flag that Update uses.
                                item.IdCliente = cliente.IdCliente;
                                item.IdClienteServidor = item.Id;
                                // Server coordinates are applied only when they are validated;
                                // otherwise the locally captured latitude and longitude are kept.
                                if (!item.CoordenadasValidadas)
                                {
                                    item.Latitud = cliente.Latitud;
                                    item.Longitud = cliente.Longitud;
                                }
                                await _databaseContext.SaveItemAsync<Cliente>(item, false);
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in respuesta.Clientes)
                        {
                            item.IdClienteServidor = item.Id;
                            await _databaseContext.SaveItemAsync<Cliente>(item, true);
                        }
                    }
                    // Unlike the other sections, this one leaves UltimaActualizacion unchanged.
                    configuracion.VersionClientes = respuesta.VersionCliente;
                    await _configuracionRepositories.Update(configuracion);
                    retorno = true;
                }

                // Zones are cleared and rewritten on every call, whatever the version flags say,
                // and do not affect the return value.
                await _databaseContext.CleanTable<Zona>();
                foreach (var item in respuesta.Zonas)
                {
                    await _databaseContext.SaveItemAsync<Zona>(item, true);
                }
                return retorno;
            }
            catch (Exception)
            {
                // Any exception in the steps above, not only a network failure, ends here and asks
                // the user whether to retry.
                var reintentar = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                {
                    CancelText = "No",
                    OkText = "Si",
                    Message = "Error con la conexion, revise que este conectado a internet, desea reintentar",
                    Title = "Error de internet"
                });
                // A yes reruns the whole method from the start and re-reads the configuration, so
                // sections already saved before the failure are fetched and rebuilt again; each
                // further failure prompts again.
                if (reintentar)
                    return await SyncGrupoProductos();
                return false;
            }

        }

        public async Task<bool> SyncClientes()
        {

            return true;
        }

        public async Task<SyncRequest> SyncPost()
        {
            // Clients are selected by Status 0 or 1, and collections and orders by Sincronizado=0;
            // these filter strings go to FilterItemsAsync as given.
            var clientes = await _databaseContext.FilterItemsAsync<Cliente>("Cliente", "Status IN (0,1)");
            var cobros = await _databaseContext.FilterItemsAsync<Cobro>("Cobro", "Sincronizado=0");
            var pedidos = await _databaseContext.FilterItemsAsync<Pedido>("Pedido", "Sincronizado=0");
            var clientesenviar = new List<ClienteResponse>();
            var cobrosenviar = new List<CobroCompletoResponse>();
            var pedidosenviar = new List<PedidoCompletoResponse>();
            foreach (var item in clientes)
            {
                var idclienteservidor = item.IdClienteServidor;
                // The server id is kept before Id is zeroed, so the outgoing client carries Id 0
                // and the server id travels separately in ClienteResponse; only the loaded object
                // changes and nothing is saved back.
                item.Id = 0;
                clientesenviar.Add(new ClienteResponse { Cliente = item, IdClienteServidor = idclienteservidor });
            }
            foreach (var item in cobros)
            {
                // Detail rows are fetched per header with a filter built by concatenating the
                // numeric key, which costs one query per collection and one per order; collections
                // are keyed by Id and orders by IdPedido.
                var cobrosdetalles = await _databaseContext.FilterItemsAsync<CobroDetalle>("CobroDetalle", "IdCobro= " + item.Id.ToString());
                cobrosenviar.Add(new CobroCompletoResponse { Cobro = item, CobroDetalles = cobrosdetalles });
            }
            foreach (var item in pedidos)
            {
                var pedidosdetalles = await _databaseContext.FilterItemsAsync<PedidoDetalle>("PedidoDetalle", "IdPedido= " + item.IdPedido.ToString());
                pedidosenviar.Add(new PedidoCompletoResponse { Pedido = item, PedidoDetalles = pedidosdetalles, IdPedido = item.IdPedido });
            }
            var datosenviar = new SyncRequest() { Clientes = clientesenviar, Cobros = cobrosenviar,Pedidos=pedidosenviar };
            var response = await ApiService<SyncRequest, SyncRequest>.Post(AppConstants.PostSync, datosenviar);
            if (response.IsSuccessStatusCode)
            {                
                return JsonConvert.DeserializeObject<SyncRequest>(await response.Content.ReadAsStringAsync());
            }
            // Any non-success status ends in a plain Exception without a message; the response
            // body is read only on success.
            throw new Exception();
        }
        
    }
}
