/*
 * Manages collecting payments from customers. It edits a draft kept in temporary tables (one
 * TempCobro header plus TempCobroDetalle lines) or shows a saved Cobro with its lines. Shell query
 * values drive which view loads: "idcobro" switches to the saved cobro, and "idcliente" returns
 * from the client picker and fills the line being edited. CargarCobrosPendientes is the shared
 * loader that every refresh, save, delete and clear goes back through; it also rebuilds the
 * per-currency total strings. Line entry follows LoadTempCobroDetail, then AbrirCliente and
 * CargarCliente, then GuardarCobroDetalle. The loaded header and lines can be exported as a PDF,
 * by email, through the share sheet or as chat text.
 */
using Acr.UserDialogs;
using RalriTix.Interfaces;
using RalriTix.Models;
using RalriTix.Services;
using BraneVel.Interfases;
using GaldaLio;
using GaldaLio.Interfaces;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Cliente = GaldaLio.Models.Cliente;
using ICliente = GaldaLio.Interfaces.ICliente;
using IDetallePedido = GaldaLio.Interfaces.IPedidoDetalle;
using IPedido = GaldaLio.Interfaces.IPedido;
using Producto = GaldaLio.Models.Producto;
using DetallePedido = GaldaLio.Models.PedidoDetalle;
using Pedido = GaldaLio.Models.Pedido;

namespace RalriTix.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [QueryProperty(nameof(IdCobro), "idcobro")]
    [QueryProperty(nameof(IdCliente), "idcliente")]
    public partial class CobroViewModel : BaseViewModel
    {
        /// <summary>
        /// Customer returned by CargarCliente; it stays null until a client id arrives, and
        /// LoadTempCobroDetail then uses an empty RazonSocial.
        /// </summary>
        private Cliente clienteseleccionado;
        private ObservableCollection<FormaCobro> formaCobros;
        /// <summary>
        /// Payment form picked in the UI; GuardarCobroDetalle copies its id, descriptions, symbol
        /// and currency onto the line when it is saved.
        /// </summary>
        private FormaCobro formaCobro;
        /// <summary>
        /// Line being edited; after the client picker it is the record reloaded from the temp
        /// repository's "current" detail.
        /// </summary>
        private ICobroDetalle cobroDetalle;
        private ObservableCollection<ICobroDetalle> cobroDetalles;
        /// <summary>
        /// Bound selection list, raised to the view on every assignment.
        /// </summary>
        private IList<object> selectedCobrosItems;

        private readonly ITempCobroDetalleRepositories _tempCobrosDetalleRepositories;
        private readonly ITempCobroRepositories _tempCobrosRepositories;
        private readonly IConfigurationRepositories _configuracionRepositories;
        private readonly ICobroRepositories _cobroRepositories;
        private readonly ICobroDetalleRepositories _cobroDetalleRepositories;
        private readonly IMonedaRepositories _monedaRepositories;
        private readonly IClienteRepositories _clienteRepositories;
        /// <summary>
        /// Used directly, outside the repositories, for deleting one line, wiping the temp tables
        /// and reading Configuracion.
        /// </summary>
        private readonly DatabaseContext _context;

        private Command abrirClienteCommand;
        private Command productCommand;
        private Command registrarCobroCommand;
        private Command guardarCobroCommand;
        private Command guardarPedidoPDFCommand;
        private Command regresarPedidoCommand;
        private Command loadTempCobroDetailCommand;
        private Command guardarCobroDetalleCommand;
        private Command regresarCommand;
        private Command cancelarCobroCommand;
        private Command descargarPDFCommand;
        private Command descargarSelectedPDFCommand;
        private Command enviarEmailCommand;
        private Command compartirPDFCommand;
        private Command enviarWhatsappCommand;
        private Command selectionItemsChangeCommand;

        /// <summary>
        /// All data access is injected; the constructor only stores it and wires LoadItemsCommand.
        /// </summary>
        public CobroViewModel(ITempCobroDetalleRepositories tempCobrosDetalleRepositories, DatabaseContext databaseContext, ITempCobroRepositories tempCobrosRepositories, IConfigurationRepositories configurationRepositories, ICobroRepositories cobroRepositories, ICobroDetalleRepositories cobroDetalleRepositories, IMonedaRepositories monedaRepositories, IClienteRepositories clienteRepositories)
        {
            Title = "Pedido";
            _context = databaseContext;
            _tempCobrosDetalleRepositories = tempCobrosDetalleRepositories;
            _tempCobrosRepositories = tempCobrosRepositories;
            _configuracionRepositories = configurationRepositories;
            _cobroRepositories = cobroRepositories;
            _cobroDetalleRepositories = cobroDetalleRepositories;
            _monedaRepositories = monedaRepositories;
            _clienteRepositories = clienteRepositories;
            // The refresh goes through ExecuteRefreshCommand, so it reloads only while the draft
            // is being shown.
            LoadItemsCommand = new Command(async () => await ExecuteRefreshCommand());
        }

        /// <summary>
        /// Starts true so a page opened without "idcobro" shows the draft. IdCobro clears it, and
        /// CargarCobrosPendientes sets it again only on the draft branch.
        /// </summary>
        private bool esNuevoCobro = true;
        public bool EsCobroNuevo
        {
            get
            {
                return esNuevoCobro;
            }
            set
            {
                SetProperty(ref esNuevoCobro, value);
            }
        }
        /// <summary>
        /// Set in CargarCobrosPendientes' finally block to the opposite of EsCobroNuevo, so it is
        /// true while a saved cobro is displayed.
        /// </summary>
        private bool esCobro = false;
        public bool EsCobro
        {
            get
            {
                return esCobro;
            }
            set
            {
                SetProperty(ref esCobro, value);
            }
        }
        /// <summary>
        /// Write-only target of the "idcobro" query value. Clearing EsCobroNuevo before the load
        /// starts means a LoadItemsCommand refresh fired after this point does nothing instead of
        /// loading the draft.
        /// </summary>
        public string IdCobro
        {
            set
            {
                EsCobroNuevo = false;
                // LoadCobro uses long.Parse, so a non-numeric value throws inside this setter.
                LoadCobro(value);
            }
        }

        /// <summary>
        /// Zero means no client has been picked on this instance; LoadTempCobroDetail only prepares
        /// a fresh line while it is zero.
        /// </summary>
        private long idCliente = 0;
        public string IdCliente
        {
            set
            {
                idCliente = long.Parse(value);

                // The load is started without being awaited, so the setter returns at once and
                // exceptions from CargarCliente never reach it.
                _ = CargarCliente(idCliente);
              }
        }

        /// <summary>
        /// Restores the line that AbrirCliente stored before navigating, then reselects its payment
        /// form by IdFormaPago, which needs FormaCobros already filled (FirstOrDefault leaves
        /// FormaCobro null if no id matches). Finally it stamps the customer's name, internal id
        /// and client id onto the line.
        /// </summary>
        private async Task CargarCliente(long idCliente)
        {
            clienteseleccionado = await _clienteRepositories.Get(idCliente);
            CobroDetalle = await _tempCobrosDetalleRepositories.GetCobroDetalleActual();
            FormaCobro = FormaCobros.Where(x => x.Id == CobroDetalle.IdFormaPago).FirstOrDefault();
            CobroDetalle.RazonSocial = clienteseleccionado.RazonSocial;
            CobroDetalle.IdInterno = clienteseleccionado.IdInterno; ;
            CobroDetalle.IdCliente = clienteseleccionado.IdCliente;
            // The fields were changed on the same object, which the CobroDetalle setter does not
            // notice, so the change is raised explicitly to refresh bindings on the line.
            OnPropertyChanged("CobroDetalle");
        }


        /// <summary>
        /// Parses the saved cobro id and starts the saved-cobro branch of CargarCobrosPendientes
        /// without awaiting it.
        /// </summary>
        private void LoadCobro(string value)
        {
            var id = long.Parse(value);
            _ = CargarCobrosPendientes(id);
        }

        public ObservableCollection<FormaCobro> FormaCobros
        {
            get { return formaCobros; }
            set
            {
                formaCobros = value;
                OnPropertyChanged(nameof(FormaCobros));
            }
        }

        public FormaCobro FormaCobro
        {
            get { return formaCobro; }
            set
            {
                formaCobro = value;
                OnPropertyChanged(nameof(FormaCobro));
            }
        }

        public ICobroDetalle CobroDetalle
        {
            get { return cobroDetalle; }
            set
            {
                cobroDetalle = value;
                OnPropertyChanged(nameof(CobroDetalle));
            }
        }

        /// <summary>
        /// Each load replaces the whole collection rather than changing it in place, so this
        /// setter's notification is what refreshes the list.
        /// </summary>
        public ObservableCollection<ICobroDetalle> CobroDetalles
        {
            get { return cobroDetalles; }
            set
            {
                cobroDetalles = value;
                OnPropertyChanged(nameof(CobroDetalles));
            }
        }
        public IList<object> SelectedCobrosItems
        {
            get { return selectedCobrosItems; }
            set
            {
                selectedCobrosItems = value;
                OnPropertyChanged(nameof(SelectedCobrosItems));

            }
        }
        
        /// <summary>
        /// Lines chosen for a partial PDF; DescargarPDF prints only these when the list is
        /// non-empty, and a successful delete clears it.
        /// </summary>
        public List<ICobroDetalle> ItemsCobroSelected { get; set; }

        private bool esPdfDetalle = false;
        public bool EsPdfDetalle
        {
            get
            {
                return esPdfDetalle;
            }
            set
            {
                SetProperty(ref esPdfDetalle, value);
            }
        }

        /// <summary>
        /// Holds a TempCobro while the draft is shown and the repository's Cobro while a saved
        /// cobro is shown.
        /// </summary>
        private ICobro encabezado;

        public ICobro Encabezado
        {
            get { return encabezado; }
            set
            {
                encabezado = value;
                OnPropertyChanged(nameof(Encabezado));
            }
        }

        private decimal total = 0;
        private decimal totalbs = 0; 

        public decimal Total
        {
            get { return total; }
            set
            {
                total = value;
                OnPropertyChanged(nameof(Total));
            }
        }
        public decimal TotalBs
        {
            get { return totalbs; }
            set
            {
                totalbs = value;
                OnPropertyChanged(nameof(TotalBs));
            }
        }

        /// <summary>
        /// Total1 to Total4 hold "symbol amount" text for up to four currencies, filled by position
        /// in the currency list inside CargarCobrosPendientes.
        /// </summary>
        private string total1 = "";
        public string Total1
        {
            get { return total1; }
            set
            {
                total1 = value;
                OnPropertyChanged(nameof(Total1));
            }
        }

        private string total2 = "";
        public string Total2
        {
            get { return total2; }
            set
            {
                total2 = value;
                OnPropertyChanged(nameof(Total2));
            }
        }
        private string total3 = "";
        public string Total3
        {
            get { return total3; }
            set
            {
                total3 = value;
                OnPropertyChanged(nameof(Total3));
            }
        }
        private string total4 = "";
        public string Total4
        {
            get { return total4; }
            set
            {
                total4 = value;
                OnPropertyChanged(nameof(Total4));
            }
        }

        #region Eventos

        /// <summary>
        /// Created once on first access and reused afterwards, like the other lazily built commands
        /// here.
        /// </summary>
        public ICommand AbrirClienteCommand => abrirClienteCommand ?? (abrirClienteCommand = new Command(async () => await AbrirCliente()));
        /// <summary>
        /// Saves the line in progress, with the chosen payment form id, as the repository's current
        /// detail before opening the client picker, so CargarCliente can get it back when
        /// "idcliente" returns. It needs FormaCobro to be non-null.
        /// </summary>
        private async Task AbrirCliente()
        {
            try
            {
                CobroDetalle.IdFormaPago = FormaCobro.Id;
                await _tempCobrosDetalleRepositories.ModificarCobroDetalleActual(CobroDetalle);
                await Shell.Current.GoToAsync("//CobroPage/CobroDetallePage/ClientesPage?tipopantalla=1");
            }
            catch (Exception)
            {
                // Rethrows unchanged, so failures reach the command exactly as if there were no
                // try block.
                throw;
            }

        }
            
        public Command LoadItemsCommand { get; set; }

        /// <summary>
        /// A new Command is built on every read of this property; the bound parameter must be a
        /// TempCobroDetalle for the cast to yield an item.
        /// </summary>
        public ICommand RemoveItemCommand =>

            new Command<object>(async (e) =>
            {
                TempCobroDetalle item = e as TempCobroDetalle;
                await ExecuteRemoveItemCommand(item);

            });

        /// <summary>
        /// Asks for confirmation, naming the line by its Referencia. DeleteItemAsync returns an
        /// affected-row count, and zero is treated as a failed delete.
        /// </summary>
        private async Task ExecuteRemoveItemCommand(TempCobroDetalle parameter)
        {
            var input = await UserDialogs.Instance.ConfirmAsync("Se eliminara el Cobro Registrado " + parameter.Referencia, "Eliminar Cobro", "Confirmar", "Regresar");
            if (input)
            {
                var respuesta = await _context.DeleteItemAsync(parameter);
                if (respuesta == 0)
                    UserDialogs.Instance.Toast("No se puedo eliminar el cobro");
                else
                {
                    UserDialogs.Instance.Toast("Se elimino el cobro correctamente");
                    // The removed line may still be in the selection, so the selection is cleared
                    // before the draft is reloaded.
                    ItemsCobroSelected?.Clear();
                    await CargarCobrosPendientes();
                }

            }
        }

        private async Task ExecuteRefreshCommand()
        {
            if (EsCobroNuevo)
                await CargarCobrosPendientes();
        }
        /// <summary>
        /// An Id of 0 loads the draft and any other value loads that saved cobro. The IsBusy guard
        /// makes a call that overlaps a running load return at once, without loading anything.
        /// </summary>
        private async Task CargarCobrosPendientes(long Id = 0)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // Assumes saved mode until the draft branch confirms otherwise; the finally block
            // derives EsCobro from the result.
            EsCobroNuevo = false;
            try
            {
                if (Id == 0)
                {
                    EsCobroNuevo = true;
                    var headers = await _tempCobrosRepositories.Gets();
                    if (headers == null || headers.Count == 0)
                    {
                        // No header exists until the first line is saved, so a blank TempCobro
                        // keeps header bindings working. crearEncabezado later writes the real
                        // one.
                        Encabezado = new TempCobro { NombreVendedor =""};
                    }
                    else
                    {
                        Encabezado = headers.First();
                    }
                    var items = await _tempCobrosDetalleRepositories.Gets();
                    CobroDetalles = new ObservableCollection<ICobroDetalle>(items);
                }
                else
                {
                    Encabezado = new Cobro();
                    Encabezado = await _cobroRepositories.Get(Id);
                    var items = await _cobroDetalleRepositories.GetCobroDetalleByIdCobro(Id);
                    CobroDetalles = new ObservableCollection<ICobroDetalle>(items);

                }

                var monedas = await _monedaRepositories.GetMonedas();

                for (int i = 0; i < monedas.Count; i++)
                {
                    var moneda = monedas.ElementAt(i);

                    switch (i)
                    {
                        case 0:
                            Total1 = moneda.SimboloMoneda + " " + CobroDetalles.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto).ToString("N2");
                            break;
                        case 1:
                            Total2 = moneda.SimboloMoneda + " " + CobroDetalles.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto).ToString("N2");
                            break;
                        case 2:
                            Total3 = moneda.SimboloMoneda + " " + CobroDetalles.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto).ToString("N2");
                            break;
                        case 3:
                            Total4 = moneda.SimboloMoneda + " " + CobroDetalles.Where(x => x.TipoMonedaFormaPago == moneda.IdMoneda).Sum(x => x.Monto).ToString("N2");
                            break;
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Any load failure is shown only as a toast and is not rethrown.
                UserDialogs.Instance.Toast(ex.Message);
            }
            finally
            {
                IsBusy = false;
                EsCobro = !EsCobroNuevo;
                
            }
        }


        public ICommand ProductCommand => productCommand ?? (productCommand = new Command(async () => await Product()));
        private async Task Product()
        {
            await Shell.Current.GoToAsync("//ProductsPage");
        }

        public ICommand RegistrarCobroCommand => registrarCobroCommand ?? (registrarCobroCommand = new Command(async () => await RegistrarCobro()));
        /// <summary>
        /// Opens the line-entry page beneath the cobro page.
        /// </summary>
        private async Task RegistrarCobro()
        {
            await Shell.Current.GoToAsync("//CobroPage/CobroDetallePage");
        }

        public ICommand GuardarCobroCommand => guardarCobroCommand ?? (guardarCobroCommand = new Command(async () => await GuardarCobro()));
        /// <summary>
        /// Refuses to save an empty draft. Otherwise the repository turns the temp header and lines
        /// into a saved cobro and returns whether it succeeded, and the draft view is reloaded only
        /// on success. CobroDetalles must already be loaded.
        /// </summary>
        private async Task GuardarCobro()
        {
            //hacer validacion si no tiene cobros no guarda el cobro
            if (CobroDetalles.Count == 0)
            {
                await UserDialogs.Instance.PromptAsync(
                    message: "No se puede guardar sin cobros");
                
            }
            else
            {
                bool respuesta = await _tempCobrosRepositories.CrearCobroDesdeTempCobro();
                
                if (respuesta)
                {
                    await CargarCobrosPendientes();                   
                    UserDialogs.Instance.Toast("Se guardo correctamente");
                }
                else
                    UserDialogs.Instance.Toast("No se guardo correctamente, reintente");
            }

        }

        public ICommand GuardarPedidoPDFCommand => guardarPedidoPDFCommand ?? (guardarPedidoPDFCommand = new Command(async () => await GuardarPedidoPDF()));
        private async Task GuardarPedidoPDF()
        {
        }

        public ICommand RegresarPedidoCommand => regresarPedidoCommand ?? (regresarPedidoCommand = new Command(RegresarPedido));
        private void RegresarPedido()
        {
        }


        /// <summary>
        /// Sums only lines whose currency id is 2; CalcularTotalBs below does the same for id 1.
        /// Both use these fixed ids rather than the currency list.
        /// </summary>
        private decimal CalcularTotal()
        {
            return CobroDetalles
               .Where(x => x.TipoMonedaFormaPago == 2)
               .Sum(x => x.Monto);
        }

        private decimal CalcularTotalBs()
        {
            return CobroDetalles
               .Where(x => x.TipoMonedaFormaPago == 1)
               .Sum(x => x.Monto);
        }

        /// <summary>
        /// Wrapped as a plain Action, so the async void method's exceptions must be caught inside
        /// it, which its try/catch does.
        /// </summary>
        public ICommand LoadTempCobroDetailCommand => loadTempCobroDetailCommand ?? (loadTempCobroDetailCommand = new Command(LoadTempCobroDetail));

        /// <summary>
        /// Runs only before a client has been chosen. Once "idcliente" has arrived, it leaves alone
        /// the line that CargarCliente restored.
        /// </summary>
        private async void LoadTempCobroDetail()
        {
            try
            {
                if (idCliente == 0)
                {
                    var fc = await _tempCobrosDetalleRepositories.GetFormasCobros();
                    FormaCobros = new ObservableCollection<FormaCobro>(fc);
                    // With no payment forms configured, only a toast is shown and CobroDetalle
                    // keeps its previous value.
                    if (FormaCobros.Count == 0)
                        UserDialogs.Instance.Toast("No tiene Formas de cobros configuradas. Debe comunicarse con Administración");
                    else
                    {
                        // Defaults to the first payment form and a new line dated now, carrying
                        // the customer name if one is already loaded.
                        FormaCobro = FormaCobros.First();
                        CobroDetalle = new TempCobroDetalle { 
                            FechaPago = DateTime.Now, 
                            RazonSocial = clienteseleccionado!=null?clienteseleccionado.RazonSocial:"" };
                    }
                        
                }

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
            }
        }

        public ICommand GuardarCobroDetalleCommand => guardarCobroDetalleCommand ?? (guardarCobroDetalleCommand = new Command(async () => await GuardarCobroDetalle()));
        /// <summary>
        /// Validates, stamps the payment form onto the line, stores a TempCobroDetalle copy,
        /// creates the draft header if none exists yet, and navigates back. The first check reports
        /// the amount before the payment form, so Monto 0 with FormaCobro.Id 0 shows only the
        /// amount message.
        /// </summary>
        private async Task GuardarCobroDetalle()
        {
            //validar si el monto es mayor que cero
            if (CobroDetalle.Monto == 0 || FormaCobro.Id == 0)
            {
                StringBuilder mensaje = new StringBuilder();
                if(CobroDetalle.Monto == 0)
                    mensaje.Append("No se puede guardar con el monto en cero");
                else
                    mensaje.Append("No se puede guardar sin forma de pago seleccionada");

                await UserDialogs.Instance.AlertAsync(message: mensaje.ToString());
                return;
            }

            // A line must carry a client id, which is set by CargarCliente after the client
            // picker.
            if (CobroDetalle.IdCliente == 0) {
                await UserDialogs.Instance.AlertAsync(message: $"No se puede guardar el detalle de cobro sin seleccionar un cliente");
                return;

            }
            // FechaRegistro records the save time, separate from the FechaPago the user enters.
            CobroDetalle.FechaRegistro = DateTime.Now;
            CobroDetalle.IdFormaPago = FormaCobro.Id;
            CobroDetalle.DescripcionAdicional = FormaCobro.DescripcionAdicional;
            CobroDetalle.DescripcionFormaPago = FormaCobro.Descripcion;
            CobroDetalle.SimboloFormaPago = FormaCobro.SimboloMoneda;
            CobroDetalle.TipoMonedaFormaPago = FormaCobro.IdMoneda;

            //crear en vez de un cobro detalle generico por temporal e interfaz
            TempCobroDetalle detalle = new TempCobroDetalle()
            {
                DescripcionAdicional = CobroDetalle.DescripcionAdicional,
                DescripcionFormaPago = CobroDetalle.DescripcionFormaPago,
                FechaPago = CobroDetalle.FechaPago,
                FechaRegistro = CobroDetalle.FechaRegistro,
                Id = CobroDetalle.Id,
                IdCobro = CobroDetalle.IdCobro,
                IdFormaPago = CobroDetalle.IdFormaPago,
                Monto = CobroDetalle.Monto,
                NroFactura = CobroDetalle.NroFactura,
                RazonSocial = CobroDetalle.RazonSocial,
                Referencia = CobroDetalle.Referencia,
                SimboloFormaPago = CobroDetalle.SimboloFormaPago,
                TipoMonedaFormaPago = CobroDetalle.TipoMonedaFormaPago,
                ValorDescripcionAdicional = CobroDetalle.ValorDescripcionAdicional,
                DescripcionAdicional2 = FormaCobro.DescripcionAdicional2,
                DescripcionAdicional3 = FormaCobro.DescripcionAdicional3,
                DescripcionAdicional4 = FormaCobro.DescripcionAdicional4,
                IdInterno = CobroDetalle.IdInterno,
                IdCliente = CobroDetalle.IdCliente,
                SaldoPendiente = CobroDetalle.SaldoPendiente,
                ValorDescripcionAdicional2 = CobroDetalle.ValorDescripcionAdicional2,
                ValorDescripcionAdicional3 = CobroDetalle.ValorDescripcionAdicional3,
                ValorDescripcionAdicional4 = CobroDetalle.ValorDescripcionAdicional4
                
                
            };

            await _tempCobrosDetalleRepositories.Create(detalle);

            // The header is created lazily: the first line saved into an empty draft triggers
            // crearEncabezado.
            var temps = await _tempCobrosRepositories.Gets();
            if (temps.Count == 0)
                await crearEncabezado();

            // Goes back to the page that opened line entry.
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Fills the draft header's vendor code, name and id from the stored configuration and sets
        /// its opening time to now.
        /// </summary>
        private async Task crearEncabezado()
        {
            var configuracion = await _configuracionRepositories.Get();
            await _tempCobrosRepositories.Create(new TempCobro
            {
                FechaApertura = DateTime.Now,
                CodigoVendedor = configuracion.NroVendedor,
                NombreVendedor = configuracion.NombreVendedor,
                IdVendedor = configuracion.IdVendedor,
            });
        }

        public ICommand RegresarCommand => regresarCommand ?? (regresarCommand = new Command(async () => await Regresar()));
        private async Task Regresar()
        {
            
            await Shell.Current.GoToAsync($"..");
        }

        public ICommand CancelarCobroCommand => cancelarCobroCommand ?? (cancelarCobroCommand = new Command(async () => await CancelarCobro()));
        /// <summary>
        /// After confirmation, wipes both temp tables, lines and header together, then reloads so
        /// the view falls back to the blank placeholder header.
        /// </summary>
        private async Task CancelarCobro()
        {
            var input = await UserDialogs.Instance.ConfirmAsync("Desea limpiar los cobros actualmente registrados? ", "Limpiar", "Confirmar", "Regresar");
            if (input)
            {
                await _context.CleanTable<TempCobro>();
                await _context.CleanTable<TempCobroDetalle>();

                UserDialogs.Instance.Toast("Cobro actual limpiado");

                await CargarCobrosPendientes();
            }

        }
        #endregion
        #region Opciones de impresion y envio

        public ICommand DescargarPDFCommand => descargarPDFCommand ?? (descargarPDFCommand = new Command(async () => await DescargarPDF()));

        /// <summary>
        /// Bound to the same method as DescargarPDFCommand; whether the output is partial depends
        /// only on ItemsCobroSelected.
        /// </summary>
        public ICommand DescargarSelectedPDFCommand => descargarSelectedPDFCommand ?? (descargarSelectedPDFCommand = new Command(async () => await DescargarPDF()));
        /// <summary>
        /// Both PDF commands run this method. When lines are selected, only those are printed, and
        /// a timestamp suffix keeps the file apart from the full-collection PDF.
        /// </summary>
        private async Task DescargarPDF()
        {
            try
            {
                
                StringBuilder nombreadicional = new StringBuilder();
                ObservableCollection<ICobroDetalle> DetallesaImprimir;
                // A non-empty selection prints only those lines and adds a timestamp suffix;
                // otherwise every loaded line is printed with no suffix.
                if (ItemsCobroSelected != null && ItemsCobroSelected.Count>0)
                {
                    DetallesaImprimir = new ObservableCollection<ICobroDetalle>(ItemsCobroSelected);
                    nombreadicional.Append(DateTime.Now.ToString("ddMMyyHHmmss"));
                }
                else
                    DetallesaImprimir = new ObservableCollection<ICobroDetalle>(CobroDetalles);

                


                // The returned path is not used here, while the email and share methods attach or
                // share the path they get back.
                DependencyService.Get<IAccessFile>().CreateCobroPdf(Encabezado, DetallesaImprimir, nombreadicional.ToString(),true);
                UserDialogs.Instance.Toast($"Documento creado con exito");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
            }
        }

        public ICommand EnviarEmailCommand => enviarEmailCommand ?? (enviarEmailCommand = new Command(async () => await EnviarEmail()));
        /// <summary>
        /// Builds a PDF of all loaded lines, reads the first stored Configuracion, and opens the
        /// device mail composer addressed to the administrative emails. Errors, including no stored
        /// configuration at all, end as a toast.
        /// </summary>
        private async Task EnviarEmail()
        {
            try
            {
                var ruta = DependencyService.Get<IAccessFile>().CreateCobroPdf(Encabezado, CobroDetalles,"", false);

                var configuraciones = await _context.GetItemsAsync<Configuracion>();
                var config = configuraciones.First();

                // With no addresses configured, the user is told how to download them again and no
                // mail is composed.
                if (string.IsNullOrWhiteSpace(config.CorreosAdministrativos)) {

                    UserDialogs.Instance.Alert("No hay correos configurados, vaya al menu lateral y pulse en CERRAR SESION, y vuelva a ingresar su clave estando conectado a internet para descargar la configuracion de correos. ",
                        "Error en correos", "Ok");
                    return;

                }

                string[] emails = config.CorreosAdministrativos.Split(';');

            
                var message = new EmailMessage
                {
                    Subject = $"Cobro Nro: {Encabezado.Id.ToString()}-{Encabezado.CodigoVendedor} Vendedor: {Encabezado.NombreVendedor}",
                    Body = $"Cobro adjunto enviado por {Encabezado.NombreVendedor} generado el dia {Encabezado.FechaCierre.ToString()}, Por un monto de: $ {CobroDetalles.Where(x=> x.TipoMonedaFormaPago == 1).Sum(x=> x.Monto).ToString("#,0.00")} y Bs {CobroDetalles.Where(x => x.TipoMonedaFormaPago == 2).Sum(x => x.Monto).ToString("#,0.00")}",
                    To = emails.ToList(),
                };

                message.Attachments.Add(new EmailAttachment(ruta));

                // Only opens the composer with the PDF attached; the user decides whether to send
                // it.
                await Email.ComposeAsync(message);
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
            }
        }

        public ICommand CompartirPDFCommand => compartirPDFCommand ?? (compartirPDFCommand = new Command(async () => await CompartirPDF()));

        /// <summary>
        /// Builds a PDF of all loaded lines and hands its path to the system share sheet, titled
        /// with this view model's Title.
        /// </summary>
        private async Task CompartirPDF()
        {
            try
            {
                var ruta = DependencyService.Get<IAccessFile>().CreateCobroPdf(Encabezado, CobroDetalles,"", false);
                UserDialogs.Instance.Toast($"Documento creado con exito");
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = Title,
                    File = new ShareFile(ruta)
                });
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
            }
        }

        public ICommand EnviarWhatsappCommand => enviarWhatsappCommand ?? (enviarWhatsappCommand = new Command(async () => await EnviarWhatsapp()));

        /// <summary>
        /// Sends the text from ConvertirCobroAString to the administrative phone of the first
        /// stored Configuracion. Unlike the other send methods, it has no try/catch of its own.
        /// </summary>
        private async Task EnviarWhatsapp()
        {
            var configuraciones = await _context.GetItemsAsync<Configuracion>();
            var config = configuraciones.First();

            await Chat.Open(config.TelefonoAdministrativo, ConvertirCobroAString(Encabezado, CobroDetalles));
        }


        /// <summary>
        /// Lines break with "\n"; the chat link escapes the whole text once. Totals use plain
        /// ToString(), with no fixed decimal format.
        /// </summary>
        string ConvertirCobroAString(ICobro encabezado, ObservableCollection<ICobroDetalle> cobroDetalles)
        {

            // The text is built as three header lines (vendor, closing date, cobro number)
            // followed by a "Cobros:" line.
            var descr = new StringBuilder();

                descr.Append("Vendedor: ");
                descr.Append(encabezado.NombreVendedor +" - ");
                descr.Append(encabezado.CodigoVendedor + "\n ");
                descr.Append(" Fecha: ");
                descr.Append(encabezado.FechaCierre.ToString("dd/MM/yyyy") + "\n ");
                descr.Append(" Nro Cobro: ");
                descr.Append(encabezado.Id.ToString() + "-" + encabezado.CodigoVendedor + "\n ");
            descr.Append("Cobros: \n ");

            // One line per detail with payment type, invoice, payment date, the extra description
            // label and value, and reference. DescripcionFormaPago is trimmed, so it must be
            // non-null.
            foreach (var it in cobroDetalles)
                {
                    descr.Append("Tipo Pago: " + it.DescripcionFormaPago.Trim());
                    descr.Append(" Fact: " + it.NroFactura);
                    descr.Append(" Fecha: " + it.FechaPago.ToString("dd/MM/yyyy"));
                    descr.Append(" " + it.DescripcionAdicional + ": " + it.ValorDescripcionAdicional);
                    descr.Append(" Refer: " + it.Referencia + "\n ");
                }

            // As in the email body, currency id 1 is labeled "$" and id 2 "Bs".
            descr.Append("Total $: " + cobroDetalles.Where(x=> x.TipoMonedaFormaPago == 1).Sum(x=> x.Monto).ToString() + "\n ");
            descr.Append("Total Bs: " + cobroDetalles.Where(x => x.TipoMonedaFormaPago == 2).Sum(x => x.Monto).ToString() + "\n ");


            return descr.ToString();
        }

        /// <summary>
        /// Created once and reused; the bound parameter arrives as an object.
        /// </summary>
        public ICommand SelectionItemsChangeCommand => selectionItemsChangeCommand ?? (selectionItemsChangeCommand = new Command<object>(SelectionItemsChange));

        #endregion Opciones de impresion y envio

        public string TipoPantalla { get; set; }

    }


}
