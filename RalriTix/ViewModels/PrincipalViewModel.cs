/*
 * Drives the dashboard: it counts clients, orders, payments and products from their repositories,
 * counts the records still waiting to be uploaded, keeps the ten newest orders and builds a
 * twelve-bar chart of this year's orders by month. Sincronizar uploads local data through the sync
 * repository and writes each per-record server answer back into local storage. It then downloads
 * the product catalogue and calls LoadPrincipal again, so the dashboard shows the state after the
 * sync. DatosPrincipal is created once and then changed in place on every load.
 */
using Acr.UserDialogs;
using AutoMapper;
using BraneVel.Interfases;
using GaldaLio.Models;
using GaldaLio.ModelsRequest;
using Producto = GaldaLio.Models.Producto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RalriTix.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class PrincipalViewModel : BaseViewModel
    {
        private PrincipalResponse datosPrincipal;
        /// <summary>
        /// Repositories and mapper come in through the constructor and are only stored there; the
        /// mapper is not used by the methods shown.
        /// </summary>
        IClienteRepositories _clienteRepositories;
        IMapper _mapper;
        IPedidosRepositories _pedidosRepositories;
        ICobroRepositories _cobroRepositories;
        IProductoRepositories _productoRepositories;
        ISyncRepositories _syncRepositories;
        public PrincipalViewModel(IClienteRepositories clienteRepositories,
                                  IMapper mapper,
                                  IPedidosRepositories pedidosRepositories,
                                  ICobroRepositories cobroRepositories,
                                  IProductoRepositories productoRepositories,
                                  ISyncRepositories syncRepositories)
        {
            _clienteRepositories = clienteRepositories;
            _pedidosRepositories = pedidosRepositories;
            _cobroRepositories = cobroRepositories;
            _productoRepositories = productoRepositories;
            _syncRepositories = syncRepositories;
            _mapper = mapper;
        }

        public PrincipalResponse DatosPrincipal
        {
            get { return datosPrincipal; }
            set 
            {   
                datosPrincipal = value;
                // Fires only when the whole object is replaced. Changes to its count properties
                // are announced by the explicit notification at the end of LoadPrincipal.
                OnPropertyChanged(nameof(DatosPrincipal));
            }
        }
        private UltimateXF.Widget.Charts.Models.BarChart.BarChartData datosPedidosMensuales;
        public UltimateXF.Widget.Charts.Models.BarChart.BarChartData DatosPedidosMensuales
        {
            get { return datosPedidosMensuales; }
            set 
            {
                datosPedidosMensuales = value;
                OnPropertyChanged(nameof(DatosPedidosMensuales));
            }
        }

        private Command loadPrincipalCommand;

        /// <summary>
        /// The command is created on first access and cached, so every binding shares one instance.
        /// </summary>
        public ICommand LoadPrincipalCommand => loadPrincipalCommand ?? (loadPrincipalCommand = new Command(async () => await LoadPrincipal()));

        private async Task LoadPrincipal()
        {
            try
            {
                List<UltimateXF.Widget.Charts.Models.EntryChart> entries = new();

                // All four collections are read before anything is changed, so an exception in any
                // read leaves the previous dashboard values as they were.
                ICollection<Cliente> clientes = await _clienteRepositories.Gets();
                ICollection<Pedido> pedidos = await _pedidosRepositories.Gets();
                ICollection<Cobro> cobros = await _cobroRepositories.Gets();
                ICollection<Producto> productos = await _productoRepositories.Gets();
                // After the first load the same instance is reused, so bindings to DatosPrincipal
                // keep pointing at one object.
                if (DatosPrincipal == null)
                    DatosPrincipal = new PrincipalResponse();
                DatosPrincipal.CantidadClientes = clientes.Count;
                DatosPrincipal.CantidadPedidos = pedidos.Count;
                DatosPrincipal.CantidadProductos = productos.Count;
                DatosPrincipal.CantidadCobros = cobros.Count;
                // Status 0 and 1 count as pending. Sincronizar moves answered clients to 2 or 3,
                // which takes them out of this count.
                DatosPrincipal.CantidadClientesPorSincronizar = clientes.Where(x => x.Status == 0 || x.Status == 1).Count();
                DatosPrincipal.CantidadCobrosPorSincronizar = cobros.Where(x => !x.Sincronizado).Count();
                DatosPrincipal.CantidadPedidosPorSincronizar = pedidos.Where(x => !x.Sincronizado).Count();

                // Newest first by FechaPedido, at most ten. With fewer orders all of them are
                // kept.
                DatosPrincipal.Ultimos10Pedidos = new System.Collections.ObjectModel.ObservableCollection<Pedido>(pedidos.OrderByDescending(x => x.FechaPedido).Take(10));


                // Only orders from the device clock's current calendar year count, grouped by
                // month number 1 to 12.
                var pedidosagrupados = pedidos.Where(x => x.FechaPedido.Year == DateTime.Now.Year).GroupBy(x => x.FechaPedido.Month);
                // Always adds exactly twelve entries, so months with no orders still get a bar.
                // For example, two orders in March and none elsewhere give entry (3, 2) and eleven
                // entries with 0.
                for (int i = 1; i <= 12; i++)
                {
                    var item = pedidosagrupados.Where(a => a.Key == i).FirstOrDefault();
                    entries.Add(new UltimateXF.Widget.Charts.Models.EntryChart(i, item == null ? 0 : item.Count()));
                }

                // One colour per bar, in month order, twelve in all to match the twelve entries.
                var barDataSet = new UltimateXF.Widget.Charts.Models.BarChart.BarDataSet(entries, "Bar DataSet 1")
                {
                    Colors = new List<Color> { Color.Accent, Color.Azure, Color.Bisque, Color.Gray, Color.Green, Color.Chocolate, Color.Black, Color.Accent, Color.Azure, Color.Bisque, Color.Gray, Color.Green }
                };
                DatosPedidosMensuales= new UltimateXF.Widget.Charts.Models.BarChart.BarChartData(new List<UltimateXF.Widget.Charts.Models.BarChart.IBarDataSet> { barDataSet });

                // Needed because the counts and lists above were set on the existing object, which
                // does not trigger the DatosPrincipal setter.
                OnPropertyChanged(nameof(DatosPrincipal));
            }
            catch (Exception ex)
            {

                // The error is only shown as a toast; fields already set before the failure keep
                // their new values.
                UserDialogs.Instance.Toast(ex.Message + (ex.InnerException == null ? "" : " - " + ex.InnerException.Message));
            }

        }

        private Command sincronizarCommand;

        public ICommand SincronizarCommand => sincronizarCommand ?? (sincronizarCommand = new Command(async () => await Sincronizar()));

        /// <summary>
        /// Uploads local clients, orders and payments, writes the server's per-record answers back
        /// to local storage, then downloads the product catalogue.
        /// </summary>
        private async Task Sincronizar()
        {
            // The toast is shown before the busy flag is set and before any connectivity check.
            UserDialogs.Instance.Toast("Iniciando sincronizacion...");
            IsBusy = true;
            try
            {
                // Two checks in a row: first the platform's reported access, then an availability
                // check through the platform-specific service. Both must pass before any upload.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var isavailable = await DependencyService.Get<Interfaces.INetworkAvailable>().IsNetworkAvailable();
                    if (isavailable)
                    {
                        UserDialogs.Instance.Toast("Subiendo informacion al servidor...");
                        // The server answers are written back before the download, so a client
                        // the server has just given an id is found by it and not added again.
                        var respuesta = await _syncRepositories.SyncPost();

                        // Only answers 1 to 5 touch the local client. Any exception in these loops
                        // jumps to the catch at the end, so later records and the catalogue
                        // download are not processed.
                        foreach (var item in respuesta.Clientes)
                        {
                            if (item.Response >= 1 && item.Response <= 5)
                            {

                                // The local client is found by the Rif the server echoes back, not
                                // by a local id.
                                var cliente = await _clienteRepositories.GetByRif(item.Cliente.Rif);

                                // Example: answer 2 sets Status 2 with validated coordinates,
                                // while answer 4 sets Status 3 with coordinates marked not
                                // validated. Answer 5 falls to default and leaves both unchanged.
                                switch (item.Response)
                                {
                                    case 1:
                                        cliente.Status = 3;
                                        break;
                                    case 2:
                                        cliente.Status = 2;
                                        cliente.CoordenadasValidadas = true;
                                        break;
                                    case 3:
                                        cliente.Status = 2;
                                        cliente.CoordenadasValidadas = false;
                                        break;
                                    case 4:
                                        cliente.Status = 3;
                                        cliente.CoordenadasValidadas = false;
                                        break;
                                    default:
                                        break;
                                }
                                // Runs for every answer from 1 to 5, including 5, so the server id
                                // is stored even when the status is left alone.
                                cliente.IdClienteServidor = item.Cliente.Id;
                                await _clienteRepositories.Update(cliente);
                            }
                        }

                        foreach (var item in respuesta.Pedidos)
                        {
                            // Any nonzero answer counts as accepted. The local order is found by
                            // its local id, and the server's id is stored on it.
                            if (item.Response != 0)
                            {
                                var pedido = await _pedidosRepositories.Get(item.IdPedido);
                                pedido.IdPedidoServidor = item.IdPedidoServidor;
                                // Local device time is recorded as the sync moment.
                                pedido.FechaSincronizado = DateTime.Now;
                                pedido.Sincronizado = true;
                                await _pedidosRepositories.Update(pedido);
                            }
                        }
                        foreach (var item in respuesta.Cobros)
                        {
                            // Same rule as orders, but no server id is copied back for payments.
                            if (item.Response != 0)
                            {
                                var cobro = await _cobroRepositories.Get(item.Id);
                                cobro.FechaSincronizado = DateTime.Now;
                                cobro.Sincronizado = true;
                                await _cobroRepositories.Update(cobro);
                            }
                        }
                        UserDialogs.Instance.Toast("Descargando informacion del servidor...");
                        // The catalogue download's result is not checked here; the finish toast
                        // follows either way.
                        await _syncRepositories.SyncGrupoProductos();

                        UserDialogs.Instance.Toast("Se finaliza la sincronizacion... ");
                        // Reloads the dashboard so the pending counts reflect the flags just
                        // written.
                        await LoadPrincipal();
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Sin internet, sincronizacion detenida, verfique su conexion e intente nuevamente... ");
                    }
                }
                else
                {
                    UserDialogs.Instance.Toast("Sin internet, sincronizacion detenida, verfique su conexion e intente nuevamente... ");
                }

            }
            catch (Exception ex)
            {

                UserDialogs.Instance.Toast("Error " +ex.Message);
            }
            finally
            {
                // Runs on success, failure and the no-internet paths alike.
                IsBusy = false;
            }
        }
    }
}
