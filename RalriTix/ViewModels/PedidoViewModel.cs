/*
 * Drives an order screen that shows either the locally stored draft order or a saved order picked
 * by id. Both paths go through CargarPedidosPendientes, which fills Encabezado and
 * ProductosPedidos, recomputes Total and decides whether the customer can be called. Each action
 * that changes the draft (removing a line, saving, clearing) reloads through it afterwards. IsBusy
 * guards the loader, so a load requested while another is running is dropped. The sharing actions
 * read the same Encabezado and ProductosPedidos to build a chat message, an email with a PDF
 * attachment, or a shared or stored PDF.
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
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RalriTix.ViewModels
{
    /// <summary>
    /// Preserve keeps every member through linking, since bindings reach them only by reflection;
    /// QueryProperty copies the "idpedido" navigation parameter into IdPedido.
    /// </summary>
    [Preserve(AllMembers = true)]
    [QueryProperty(nameof(IdPedido), "idpedido")]
    public class PedidoViewModel : BaseViewModel
    {
        //Collections
        private ObservableCollection<IPedidoDetalle> productosPedidos;
        //Collections

        //Items
        private IPedido encabezado;
        //Items

        //Repositories
        private ITempPedidosDetalleRepositories _tempPedidosDetalleRepositories;
        private ITempPedidosRepositories _tempPedidosRepositories;
        private IPedidosDetalleRepositories _pedidosDetalleRepositories;
        private IPedidosRepositories _pedidosRepositories;
        private DatabaseContext _context;
        private IConfigurationRepositories _configurationRepositories;

        //Generals
        private bool esNuevoPedido = false;
        /// <summary>
        /// EsPedido is kept as the opposite of EsNuevoPedido at the end of each completed load, so
        /// views can bind to either flag.
        /// </summary>
        private bool esPedido = false;
        //Generals
        public bool EsNuevoPedido
        {
            get { return esNuevoPedido; }
            set 
            { 
                SetProperty(ref esNuevoPedido, value);
            } 
        }
        public bool EsPedido
        {
            get { return esPedido; }
            set
            {
                SetProperty(ref esPedido, value);
            }
        }

        /// <summary>
        /// Zero means no saved order was chosen and the draft is shown; any other value is the id
        /// of a saved order.
        /// </summary>
        private long _IdPedido = 0;
        /// <summary>
        /// Write-only because Shell only sets query properties; setting it starts the load for that
        /// saved order.
        /// </summary>
        public string IdPedido
        {
            set
            {
                LoadPedido(value);
            }
        }
        private void LoadPedido(string value)
        {
            // long.Parse throws on null or non-numeric text, so a bad "idpedido" value fails
            // inside the setter.
            var _id = long.Parse(value);
            this._IdPedido = _id;
            // Not awaited, so the setter returns while the load is still running; the loader
            // reports its own errors through a toast.
            CargarPedidosPendientes(_id);

        }
        public ObservableCollection<IPedidoDetalle> ProductosPedidos
        {
            get => productosPedidos;
            set
            {
                productosPedidos = value;
                OnPropertyChanged("ProductosPedidos");
            }
        }
        public IPedido Encabezado
        {
            get => encabezado;
            set
            {
                encabezado = value;
                OnPropertyChanged("Encabezado");
            }

        }
        public ICommand LlamarClienteCommand { get; private set; }
        private void ExecuteLlamarCliente()
        {
            // Only reachable when puedeLlamar is true, which the loader sets only for a non-blank
            // Telefono, so the dialer never gets an empty number.
            PhoneDialer.Open(Encabezado.Telefono);
        }
        
        /// <summary>
        /// Starts false, so the call command stays disabled until a load finds a phone number.
        /// </summary>
        private bool puedeLlamar;

        private decimal total { get; set; }
        public decimal Total
        {
            get { return total; }
            set 
            {
                total = value;
                OnPropertyChanged("Total");
            }
        }
        public Command LoadItemsCommand { get; set; }
        /// <summary>
        /// Unlike the cached commands below, a new Command is built on every read; the bound item
        /// arrives as the parameter and is cast to TempPedidoDetalle.
        /// </summary>
        public ICommand RemoveItemCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    await ExecuteRemoveItemCommand(e as TempPedidoDetalle);
                });
            }
        }
        public PedidoViewModel(ITempPedidosDetalleRepositories tempPedidosDetalleRepositories, DatabaseContext databaseContext, ITempPedidosRepositories tempPedidosRepositories, IPedidosDetalleRepositories pedidosDetalleRepositories, IPedidosRepositories pedidosRepositories, IConfigurationRepositories configurationRepositories)
        {
            Title = "Pedido";
            _context = databaseContext;
            _tempPedidosDetalleRepositories = tempPedidosDetalleRepositories;
            _tempPedidosRepositories = tempPedidosRepositories;
            _pedidosDetalleRepositories = pedidosDetalleRepositories;
            _pedidosRepositories = pedidosRepositories;
            _vendor = StaticVendor.Instance;
            _configurationRepositories = configurationRepositories;

            // _IdPedido still holds its initial 0 here, because the query property is applied only
            // after construction, so this branch runs on each construction.
            if (_IdPedido == 0) LoadItemsCommand = new Command(async (id) => await ExecuteRefreshCommand(id));

            // The can-execute delegate reads puedeLlamar each time ChangeCanExecute is raised by
            // the loader.
            LlamarClienteCommand = new Command(
                () =>
                {
                    ExecuteLlamarCliente();
                },
                () => puedeLlamar);
        }
        /// <summary>
        /// Adds PrecioTotalSolicitado over all lines, e.g. lines of 10.50 and 4.25 give 14.75; an
        /// empty list gives 0, and a null collection throws out of Sum.
        /// </summary>
        private decimal CalcularTotal()
        {
            decimal suma = 0;
            try
            {
                suma = ProductosPedidos.Sum(x => x.PrecioTotalSolicitado);
            }
            catch (Exception ex)
            {
                throw;
            }
            return suma;
        }
        private async Task ExecuteRemoveItemCommand(TempPedidoDetalle parameter)
        {
            // Nothing is deleted unless the user confirms; "Regresar" returns false.
            if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync("Se eliminara el producto " + parameter.DescripcionProducto, "Eliminar producto", "Confirmar", "Regresar"))
            {
                // The delete reports how many rows it removed, so 0 means the line was not found
                // or not removed.
                var respuesta = await _context.DeleteItemAsync<TempPedidoDetalle>(parameter);
                if (respuesta == 0)
                    Acr.UserDialogs.UserDialogs.Instance.Toast("No se puedo eliminar el producto");
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Se elimino el producto del pedido");
                    // Reloads the draft (id 0) so the list and Total drop the removed line.
                    await CargarPedidosPendientes();
                }
            }
        }
        
        async Task ExecuteRefreshCommand(object id)
        {
            // Throws if the command parameter is null or not numeric.
            var _id=long.Parse(id.ToString());
            // Reloads the draft only while no saved order is being shown, so a refresh never
            // replaces a saved order with the draft.
            if(_IdPedido==0) await CargarPedidosPendientes();
        }
        private StaticVendor _vendor;
        /// <summary>
        /// Reads and writes VendedorStatic on the StaticVendor.Instance object rather than a field
        /// of this view model.
        /// </summary>
        public Vendedor _Vendedor
        {
            get { return _vendor.VendedorStatic; }
            set
            {
                _vendor.VendedorStatic = value;
                OnPropertyChanged("_Vendedor");
            }
        }
        private async Task CargarPedidosPendientes(long id = 0)
        {
            // Returns before the try block, so the finally block does not run and the flags from
            // the running load stay in place.
            if (IsBusy)
                return;

            IsBusy = true;
            EsNuevoPedido = false;
            try
            {
                // The configuration is read on every load, and the seller name and number on
                // _Vendedor are overwritten from it each time.
                var configuracion = await _configurationRepositories.Get();
                _Vendedor.Nombre = configuracion.NombreVendedor;
                _Vendedor.Codigo = configuracion.NroVendedor;
                if (id == 0)
                {
                    EsNuevoPedido = true;
                    var headers = await _tempPedidosRepositories.Gets();

                    // With no draft header a placeholder is shown that has only RazonSocial set,
                    // so it carries no customer data.
                    if (headers is null || headers.Count == 0)
                    {
                        Encabezado = new TempPedido() { RazonSocial = "Sin Cliente" };
                    }
                    else
                    {
                        // Only the first draft header is used, even if the repository holds
                        // several.
                        Encabezado = headers.First();
                    }
                    var items = await _tempPedidosDetalleRepositories.Gets();
                    ProductosPedidos = new ObservableCollection<IPedidoDetalle>(items);
                }
                else
                {
                    // Saved orders come from the permanent repositories, looked up by the id and
                    // by detail lines tied to that id.
                    var pedido = await _pedidosRepositories.Get(id);
                    Encabezado = new Pedido();
                    Encabezado = pedido;

                    var pedidoDetalles = await _pedidosDetalleRepositories.GetsDetallesByIdPedido(id);
                    ProductosPedidos = new ObservableCollection<IPedidoDetalle>(pedidoDetalles);
                }
                // Runs only if both reads succeeded; on an exception Total keeps its previous
                // value.
                Total = CalcularTotal();

            }
            catch (Exception ex)
            {
                // Errors are shown as a toast and not rethrown, so callers never see a failed
                // load.
                UserDialogs.Instance.Toast(ex.Message);
            }
            finally
            {
                IsBusy = false;
                // Set in finally, so it reflects how far the load got: if an exception came after
                // EsNuevoPedido was set, the screen still shows the draft mode.
                EsPedido = !EsNuevoPedido;
                if (Encabezado != null)
                {
                    // The cast is valid because the constructor always assigns a Command;
                    // ChangeCanExecute makes bound buttons ask the can-execute delegate again.
                    puedeLlamar = string.IsNullOrWhiteSpace(Encabezado.Telefono) ? false : true;
                    ((Command)LlamarClienteCommand).ChangeCanExecute();
                }
            }
        }

        private ICommand productCommand;
        public ICommand ProductCommand
        {
            get
            {
                // Built once on first read and cached, so every binding gets the same command
                // instance; the other command properties follow this pattern.
                if (productCommand == null)
                {
                    productCommand = new Command(async () => await Product());
                }

                return productCommand;
            }
        }

        

        private async Task Product()
        {
            // Absolute Shell route: the "//" prefix resets the stack to PedidoPage and then pushes
            // the product page on it.
            await Shell.Current.GoToAsync("//PedidoPage/ProductsPage");
        }
        
        private ICommand abrirClienteCommand;
        public ICommand AbrirClienteCommand
        {
            get
            {
                if (abrirClienteCommand == null)
                {
                    abrirClienteCommand = new Command(async () => await AbrirCliente());
                }

                return abrirClienteCommand;
            }
        }

        

        private async Task AbrirCliente()
        {
            await Shell.Current.GoToAsync("//PedidoPage/ClientesPage");
        }

        private ICommand guardarPedidoCommand;
        public ICommand GuardarPedidoCommand
        {
            get
            {
                if (guardarPedidoCommand == null)
                {
                    guardarPedidoCommand = new Command(async () => await GuardarPedido());
                }

                return guardarPedidoCommand;
            }
        }

        

        private async Task GuardarPedido()
        {
            // An empty list or a header with IdCliente 0 stops the save before the repository is
            // called.
            if (productosPedidos == null || productosPedidos.Count == 0 || Encabezado.IdCliente == 0)
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("No se puede guardar sin productos o sin cliente");
            }
            else
            {
                // Turns the draft into a saved order; the boolean result is the only signal of
                // success.
                var respuesta = await _tempPedidosRepositories.CrearPedidoDesdeTempPedido();
                if (respuesta)
                {
                    // Reloads the draft view after saving, so the screen shows whatever remains in
                    // the draft tables.
                    await CargarPedidosPendientes();
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Se guardo correctamente");
                }
                else Acr.UserDialogs.UserDialogs.Instance.Toast("No se guardo correctamente, reintente");
                
            }
        }

        private ICommand cancelarPedidoCommand;
        public ICommand CancelarPedidoCommand
        {
            get
            {
                if (cancelarPedidoCommand == null)
                {
                    cancelarPedidoCommand = new Command(async () => await CancelarPedido());
                }

                return cancelarPedidoCommand;
            }
        }

        

        private async Task CancelarPedido()
        {
            if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync("Desea limpiar el pedido actual? ", "Limpiar el pedido", "Confirmar", "Regresar"))
            {
                // Header table first, then detail table; after both are emptied the reload falls
                // back to the "Sin Cliente" placeholder.
                await _context.CleanTable<TempPedido>();
                await _context.CleanTable <TempPedidoDetalle>();
                Acr.UserDialogs.UserDialogs.Instance.Toast("Pedido actual limpiado");
                await CargarPedidosPendientes();
            }
        }

        private ICommand guardarPedidoPDFCommand;
        public ICommand GuardarPedidoPDFCommand
        {
            get
            {
                if (guardarPedidoPDFCommand == null)
                {
                    guardarPedidoPDFCommand = new Command(async () => await GuardarPedidoPDF());
                }

                return guardarPedidoPDFCommand;
            }
        }

        private async Task GuardarPedidoPDF()
        {
            
        }

        private ICommand regresarPedidoCommand;
        public ICommand RegresarPedidoCommand
        {
            get
            {
                if (regresarPedidoCommand == null)
                {
                    regresarPedidoCommand = new Command(RegresarPedido);
                }

                return regresarPedidoCommand;
            }
        }

        private void RegresarPedido()
        {

        }

        private ICommand descargarPDFCommand;
        public ICommand DescargarPDFCommand
        {
            get
            {
                if (descargarPDFCommand == null)
                {
                    descargarPDFCommand = new Command(async () => await DescargarPDF());
                }

                return descargarPDFCommand;
            }
        }
        private ICommand compartirPDFCommand;
        public ICommand CompartirPDFCommand
        {
            get
            {
                if (compartirPDFCommand == null)
                {
                    compartirPDFCommand = new Command(async () => await CompartirPDF());
                }

                return compartirPDFCommand;
            }
        }
        private ICommand enviarWhatsappCommand;
        public ICommand EnviarWhatsappCommand
        {
            get
            {
                if (enviarWhatsappCommand == null)
                {
                    enviarWhatsappCommand = new Command(async () => await CompartirWhatsapp());
                }

                return enviarWhatsappCommand;
            }
        }

        

        private async Task CompartirWhatsapp()
        {
            // First throws when no configuration row exists, and nothing in this method catches
            // it, so the error goes to the command.
            var configuraciones = await _context.GetItemsAsync<Configuracion>();
            var config = configuraciones.First();
            await Chat.Open(config.TelefonoAdministrativo, ConvertirPedidoAString(Encabezado, ProductosPedidos));
        }

        /// <summary>
        /// Builds plain text with "\n " between sections, so each following line starts with a
        /// space.
        /// </summary>
        private string ConvertirPedidoAString(IPedido encabezado, ObservableCollection<IPedidoDetalle> productosPedidos)
        {
            StringBuilder mensaje = new StringBuilder();
            
            mensaje.Append("Vendedor: ");
            mensaje.Append(encabezado.NombreVendedor+" - ");
            // Lines break with "\n"; the chat link escapes the whole text once.
            mensaje.Append(encabezado.NroVendedor + "\n ");


            mensaje.Append("Cliente: ");
            mensaje.Append(encabezado.Rif + ", ");
            mensaje.Append(encabezado.RazonSocial + ", ");
            mensaje.Append(encabezado.Direccion + ", ");
            mensaje.Append(encabezado.Telefono + ", ");
            mensaje.Append(encabezado.Email + ". \n ");

            mensaje.Append("Productos: \n ");

            foreach (var item in productosPedidos)
            {
                // Trim removes padding from stored codes; for code " A1 ", quantity 3 and total
                // 15.00 the line reads "Cod: A1 Cant: 3 Total: 15.00".
                mensaje.Append("Cod: "+item.CodigoProducto.Trim());
                mensaje.Append(" Cant: "+item.CantidadSolicitada.ToString());
                mensaje.Append(" Total: "+item.PrecioTotalSolicitado.ToString()+"\n ");
            }

            // Total Items adds quantities while Cant Prod counts lines: lines with quantities 3
            // and 2 give 5 and 2.
            mensaje.Append("Total Items: " + productosPedidos.Sum(x=>x.CantidadSolicitada).ToString()+"\n ");
            mensaje.Append("Cant Prod: " + productosPedidos.Count().ToString() + "\n ");
            // Plain ToString uses the current culture, so the decimal separator follows the device
            // settings.
            mensaje.Append("Total: " + productosPedidos.Sum(x => x.PrecioTotalSolicitado).ToString());

            return mensaje.ToString();
        }
        private ICommand enviarEmailCommand;
        public ICommand EnviarEmailCommand
        {
            get
            {
                if (enviarEmailCommand == null)
                {
                    enviarEmailCommand = new Command(async () => await CompartirEmail());
                }

                return enviarEmailCommand;
            }
        }

        private async Task CompartirEmail()
        {
          
            try
            {
                // The PDF is written before the recipients are checked, so a file exists even when
                // the method returns early.
                string ruta = DependencyService.Get<IAccessFile>().CreatePedidoPdf(Encabezado,ProductosPedidos,false);
                var configuraciones = await _context.GetItemsAsync<Configuracion>();
                var config = configuraciones.First();
                if(string.IsNullOrWhiteSpace(config.CorreosAdministrativos))
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert("No hay correos configurados, vaya al menu lateral y pulse en CERRAR SESION, y vuelva a ingresar su clave estando conectado a internet para descargar la configuracion de correos. ","Error en correos","Ok");
                    return;
                }
                // Addresses are separated by ';', e.g. "a@x;b@y" gives two recipients; a trailing
                // ';' adds an empty entry.
                var emails = config.CorreosAdministrativos.Split(';');
                var message = new EmailMessage
                {
                    Subject = $"Pedido Nro: {Encabezado.CodigoPedido} Vendedor: {Encabezado.NombreVendedor}",
                    Body = $"Pedido adjunto enviado por {Encabezado.NombreVendedor} generado el dia {Encabezado.FechaPedido}, para el cliente {Encabezado.RazonSocial} Rif: {Encabezado.Rif}, Por un monto de: "+(ProductosPedidos.Sum(x=>x.PrecioTotalSolicitado)).ToString("#,0.00"),
                    To = emails.ToList()
                };
                message.Attachments.Add(new EmailAttachment(ruta));
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Raised by Email.ComposeAsync when no mail app is available, and caught before
                // the general handler so the user gets a specific message.
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("No se encuentra un programa para Enviar correo, por favor descargue uno");
            }
            catch (Exception ex)
            { 
                UserDialogs.Instance.Toast(ex.Message);
            }
                
        }

        // Other file share functionality
        private async Task CompartirPDF()
        {
            try
            {
                // Same PDF call as the email path with the flag false; the returned path becomes
                // the shared file.
                string ruta = DependencyService.Get<IAccessFile>().CreatePedidoPdf(Encabezado, ProductosPedidos,false);

                // Title is the view model's Title, "Pedido" as set in the constructor unless it is
                // changed later.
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

        private async Task DescargarPDF()
        {
            try
            {
                // Only this call passes true, and the returned path is not used; success is
                // reported as soon as the call returns.
                DependencyService.Get<IAccessFile>().CreatePedidoPdf(Encabezado, ProductosPedidos,true);
                UserDialogs.Instance.Toast("Documento creado con exito");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
            }
        }
    }
}
