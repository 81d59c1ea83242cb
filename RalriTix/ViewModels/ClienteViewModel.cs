/*
 * Backs the customer screens: a searchable customer list with per-row call, map, edit, delete and
 * GPS actions, plus a customer form whose data is copied into the single stored draft order
 * (TempPedido) or saved as a new customer. Shell query values arrive through write-only setters:
 * tipopantalla picks the flow and idcliente loads a stored customer. The constructor starts the
 * zone load and keeps its task, so loading a customer can wait for zones before choosing
 * ZonaSeleccionada. Cargar builds the form's draft from the first stored TempPedido, and
 * MapearDatosClienteATempPedido performs every copy of customer fields onto that draft.
 */
using AutoMapper;
using BraneVel.Interfases;
using GaldaLio.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using GaldaLio.Interfaces;
using Acr.UserDialogs;

namespace RalriTix.ViewModels
{
    /// <summary>
    /// Shell sets these write-only properties from the query string when navigating here, and each
    /// setter immediately runs its loading logic.
    /// </summary>
    [QueryProperty(nameof(IdCliente), "idcliente")]
    [QueryProperty(nameof(TipoPantalla), "tipopantalla")]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class ClienteViewModel : BaseViewModel
    {
        /// <summary>
        /// Flow selector: 0 is the order flow and 1 the collection flow, and any other value just
        /// navigates back. It stays 0 when no tipopantalla is passed.
        /// </summary>
        int tipoPantalla = 0;
        public string TipoPantalla
        {
            set
            {
                CargarTipoPantalla(value);
            }
        }

        void CargarTipoPantalla(string value)
        {
            // int.Parse throws on a non-numeric value; "1", for example, switches saving and
            // selection to the collection flow.
            tipoPantalla = int.Parse(value);
        }

        /// <summary>
        /// Backing field for Cliente, created up front so the form's bindings have an object before
        /// Cargar replaces it.
        /// </summary>
        TempPedido cliente = new TempPedido();

        public string IdCliente
        {
            set
            {
                LoadCliente(value);
            }
        }

        public Command BuscarCommand
        {
            get;set;
        }

        void LoadCliente(string value)
        {
            // The setter starts CargarCliente without awaiting it, so it returns before the
            // customer has been read.
            var idcliente = long.Parse(value);
            CargarCliente(idcliente);
        }

        async Task CargarCliente(long id)
        {
            var cliente = await _clienteRepositories.Get(id);
            // The zone is chosen from the zones the constructor's load ends with, so that load
            // cannot replace them afterwards and drop the picker's selection.
            await cargarZonas;
            // FirstOrDefault yields null when no zone has the customer's IdZona, which leaves the
            // picker without a selection.
            ZonaSeleccionada = Zonas.Where(x => x.Id == cliente.IdZona).FirstOrDefault();
            // Kept so that Cargar, if it finishes later, copies this customer again onto the draft
            // it loads.
            clienteCargado = cliente;
            MapearDatosClienteATempPedido(cliente);
        }

        /// <summary>
        /// The customer loaded from idcliente, copied again onto the draft that the page's load
        /// binds, whichever of the two loads ends last.
        /// </summary>
        ICliente clienteCargado;

        /// <summary>
        /// All thirteen customer fields are copied. When a draft already exists they are assigned
        /// in place, so the draft's own fields such as IdPedido survive; otherwise a fresh draft is
        /// built from the customer alone.
        /// </summary>
        void MapearDatosClienteATempPedido(ICliente cliente)
        {
            if (Cliente is null)
            {
                Cliente = new TempPedido()
                {
                    IdCliente = cliente.IdCliente,
                    RazonSocial = cliente.RazonSocial,
                    Direccion = cliente.Direccion,
                    Email = cliente.Email,
                    Latitud = cliente.Latitud,
                    Longitud = cliente.Longitud,
                    PersonaContacto = cliente.PersonaContacto,
                    Rif = cliente.Rif,
                    Observaciones = cliente.Observaciones,
                    Telefono = cliente.Telefono,
                    IdInterno = cliente.IdInterno,
                    IdClienteServidor = cliente.IdClienteServidor,
                    IdZona = cliente.IdZona
                };
            }
            else
            {
                Cliente.Rif = cliente.Rif;
                Cliente.RazonSocial = cliente.RazonSocial;
                Cliente.Direccion = cliente.Direccion;
                Cliente.Email = cliente.Email;
                Cliente.Telefono = cliente.Telefono;
                Cliente.Latitud = cliente.Latitud;
                Cliente.Longitud = cliente.Longitud;
                Cliente.PersonaContacto = cliente.PersonaContacto;
                Cliente.Observaciones = cliente.Observaciones;
                Cliente.IdInterno = cliente.IdInterno;
                Cliente.IdCliente = cliente.IdCliente;
                Cliente.IdClienteServidor = cliente.IdClienteServidor;
                Cliente.IdZona = cliente.IdZona;
            }
            
            // In-place field changes bypass the Cliente setter, so the change is raised here to
            // refresh the form's bindings.
            OnPropertyChanged(nameof(Cliente));
        }

        public TempPedido Cliente
        {
            get => cliente;
            set
            {
                cliente = value;
                OnPropertyChanged(nameof(Cliente));
            }
        }

        ICollection<Cliente> clientes;
        /// <summary>
        /// The list the page shows; search, reload and the delete and GPS actions each replace it
        /// as a whole.
        /// </summary>
        public ICollection<Cliente> Clientes
        {
            get
            {
                return clientes;
            }
            set
            {
                clientes = value;
                OnPropertyChanged(nameof(Clientes));
            }
        }

        ICollection<Zona> zonas;
        /// <summary>
        /// Zones for the picker, filled by CargarZonas.
        /// </summary>
        public ICollection<Zona> Zonas
        {
            get
            {
                return zonas;
            }
            set
            {
                zonas = value;
                OnPropertyChanged(nameof(Zonas));
            }
        }

        Zona zona;
        /// <summary>
        /// Zone chosen in the picker; its Id is written to the customer or draft on save.
        /// </summary>
        public Zona ZonaSeleccionada
        {
            get => zona;
            set
            {
                zona = value;
                OnPropertyChanged(nameof(ZonaSeleccionada));
            }
        }



        ITempPedidosRepositories _tempPedidosRepositories;
        IClienteRepositories _clienteRepositories;
        ISyncRepositories _syncRepositories;
        IMapper _mapper;


        public ClienteViewModel(ITempPedidosRepositories tempPedidosRepositories, IClienteRepositories clienteRepositories, ISyncRepositories syncRepositories, IMapper mapper)
        {
            _tempPedidosRepositories = tempPedidosRepositories;
            _clienteRepositories = clienteRepositories;
            _mapper = mapper;
            _syncRepositories = syncRepositories;
            // The search text is the command parameter.
            BuscarCommand = new Command<string>(async cadena => await ExecuteBuscarCommand(cadena));
            // Not awaited here; zones arrive after construction, and CargarCliente awaits them.
            cargarZonas = CargarZonas();
        }

        /// <summary>
        /// Reads every stored customer and filters in memory. For example, "Ana J-12" splits into
        /// "Ana" and "J-12", and each word is lowercased and tested against the lowercased
        /// RazonSocial and Rif.
        /// </summary>
        async Task ExecuteBuscarCommand(string cadena)
        {
            try
            {
                ICollection<Cliente> clientesmemoria = await _clienteRepositories.Gets();
                // Every word matches on its own, and a customer is listed once however many words it
                // matches; a blank search is one empty word, which lists every customer.
                string[] cadenaseparada = (cadena ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).DefaultIfEmpty("").ToArray();
                List<Cliente> listadoclientesbuscados = new List<Cliente>();
                foreach (var item in cadenaseparada)
                {
                    // A customer without a name or RIF is matched on the field it has.
                    listadoclientesbuscados.AddRange(clientesmemoria.Where(x => (x.RazonSocial ?? "").ToLower().Contains(item.ToLower()) || (x.Rif ?? "").ToLower().Contains(item.ToLower())).ToList());
                }

                // Assigning a new collection raises Clientes and replaces the shown list; if
                // anything above throws, the previous list stays.
                Clientes = new ObservableCollection<Cliente>(listadoclientesbuscados.Distinct());
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs whether or not the search failed.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Zone-loading task started by the constructor; CargarCliente awaits it.
        /// </summary>
        Task cargarZonas;

        /// <summary>
        /// When the local store has no zones, runs the sync and reads again; if the sync returns
        /// false, Zonas stays empty.
        /// </summary>
        async Task CargarZonas()
        {
            Zonas = await _clienteRepositories.GetZonas();
            if (Zonas.Count == 0)
                if (await _syncRepositories.SyncGrupoProductos())
                    Zonas = await _clienteRepositories.GetZonas();
        }

        /// <summary>
        /// Runs from LoadClienteTempPedidoCommand. It takes the first stored draft, or an empty one
        /// when none exists, then overlays clienteCargado so a customer loaded earlier from
        /// idcliente is not lost.
        /// </summary>
        private async Task Cargar()
        {
            var temps = await _tempPedidosRepositories.Gets();
            var temp = temps.FirstOrDefault();
            if (temp != null)
                Cliente = temp;
            else
                Cliente = new TempPedido();
            if (clienteCargado != null)
                MapearDatosClienteATempPedido(clienteCargado);
        }

        Command guardarClientePedidoCommand;

        public ICommand GuardarClientePedidoCommand
        {
            get
            {
                if (guardarClientePedidoCommand == null)
                {
                    guardarClientePedidoCommand = new Command(async () => await GuardarClientePedido());
                }
                return guardarClientePedidoCommand;
            }
        }

        /// <summary>
        /// Flow 0 merges the form into the stored draft and saves customer and draft; flow 1 saves
        /// the form as a new customer and returns its id; any other flow only goes back.
        /// </summary>
        async Task GuardarClientePedido(Cliente _cliente = null)
        {
            try
            {
                
                if(tipoPantalla == 0)
                {
                    
                var temps = await _tempPedidosRepositories.Gets();
                var temp = temps.FirstOrDefault();
                    // GuardarClientePedidoCommand passes no argument, so from that command this
                    // branch is skipped.
                    if (_cliente != null)
                    {
                        if (temp != null)
                            Cliente = temp;
                        MapearDatosClienteATempPedido(_cliente);
                    }

                    // Form values are held in clientetemp, the stored draft becomes Cliente, and
                    // the form values are copied onto it, so the draft keeps its IdPedido while
                    // the customer fields come from the form.
                    if (temp!=null)
                    {
                        var clientetemp = Cliente;
                        Cliente = temp;
                        MapearDatosClienteATempPedido(clientetemp);
                    }

                    // IdPedido 0 means no draft is stored yet. It is set to 1, and the draft is
                    // created after the customer is stored.
                    if (Cliente.IdPedido==0)
                    {
                        Cliente.IdPedido = 1;
                        // With no zone picked this throws, and the catch below shows the message
                        // instead of saving.
                        Cliente.IdZona = ZonaSeleccionada.Id;
                        // Stores the customer, new or edited; Create then finds it and only inserts
                        // the draft.
                        await _tempPedidosRepositories.CrearOActualizarCliente(Cliente);
                        await _tempPedidosRepositories.Create(Cliente);
                    }
                    else
                    {
                        // A draft already exists, so only the customer data is written.
                        Cliente.IdZona = ZonaSeleccionada.Id;
                        await _tempPedidosRepositories.CrearOActualizarCliente(Cliente);
                    }
                    // "../.." pops two pages off the navigation stack.
                    await Shell.Current.GoToAsync($"../..");
                }
                else if (tipoPantalla == 1)
                {
                    // AutoMapper builds a new Cliente from the form's TempPedido; the zone is set
                    // separately from the picker.
                    var _clienteNuevo = _mapper.Map<Cliente>(Cliente);
                    _clienteNuevo.IdZona = ZonaSeleccionada.Id;
                    var clientenuevo = await _clienteRepositories.Create(_clienteNuevo);
                    // Returns two pages up with the new id, so that page's idcliente setter loads
                    // the created customer.
                    await Shell.Current.GoToAsync($"../..?idcliente={clientenuevo.IdCliente}");
                }
                else
                    await Shell.Current.GoToAsync($"..");
            }
            catch (Exception ex)
            {
                // Any failure in either flow is shown to the user, and the page stays open.
                UserDialogs.Instance.Alert(ex.Message, "Error", "Ok");
            }
        }

        /// <summary>
        /// Only flows 0 and 1 act; for any other value selecting a customer does nothing.
        /// </summary>
        async Task SeleccionarClientePedido(Cliente _cliente)
        {
            try
            {
                switch (tipoPantalla)
                {
                    case 0:
                        await _SeleccionarClientePedido(_cliente);
                        break;
                    case 1:
                        await _SeleccionarClienteCobro(_cliente);
                        break;
                }
            }
            catch (Exception ex)
            {

                UserDialogs.Instance.Alert(ex.Message, "Error", "Ok");
            }
        }

        private async Task _SeleccionarClienteCobro(Cliente cliente)
        {
           // Opens the collection detail for the chosen customer through an absolute route.
           await Shell.Current.GoToAsync($"//CobroPage/CobroDetallePage?idcliente={cliente.IdCliente}");
        }

        /// <summary>
        /// Uses the same merge as saving in flow 0, then creates the draft when IdPedido is 0 and
        /// otherwise updates the order. Unlike saving, it sets no zone and stores no customer.
        /// </summary>
        private async Task _SeleccionarClientePedido(Cliente _cliente)
        {
            var tempPedidos = await _tempPedidosRepositories.Gets();
            var tempPedido = tempPedidos.FirstOrDefault();
            if (_cliente != null)
            {
                if (tempPedido != null)
                    Cliente = tempPedido;
                MapearDatosClienteATempPedido(_cliente);
            }

            if (tempPedido!=null)
            {
                var clientetemp = Cliente;
                Cliente = tempPedido;
                MapearDatosClienteATempPedido(clientetemp);
            }

            if (Cliente.IdPedido==0)
            {
                Cliente.IdPedido = 1;
                await _tempPedidosRepositories.Create(Cliente);
            }
            else
            {
                await _tempPedidosRepositories.ActualizarPedido(Cliente);
            }
            await Shell.Current.GoToAsync($"../..");
        }

        public Command RegresarCommand
        {
            get
            {
                // A new Command is built on every read of this property.
                return new Command(async (e) =>
                {
                    await Regresar();
                });
            }
        }

        public Command SeleccionarClienteCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    // `as` yields null when the parameter is not a Cliente.
                    Cliente item = e as Cliente;
                    await ExecuteSeleccionarCliente(item);
                   
                });
            }
        }

        async Task ExecuteSeleccionarCliente(Cliente cliente)
        {
            await SeleccionarClientePedido(cliente);
        }

        public Command ModificarClienteCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    Cliente item = e as Cliente;
                    await ExecuteModificarCliente(item);
                },(e) => {
                    Cliente cliente = e as Cliente;
                    if (e != null)
                        return cliente.Status != 2 ? true : false;
                    else
                        return true;
                });
            }
        }

        async Task ExecuteModificarCliente(Cliente item)
        {
            if (item.Status == 2)
                return;
         
            // Opens the form for this customer through the order-flow route, whatever tipoPantalla
            // is.
            await Shell.Current.GoToAsync($"//PedidoPage/ClientesPage/ClientePedidoPage?idcliente={item.IdCliente}");
            
        }


        public Command EliminarClienteCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    Cliente item = e as Cliente;
                    await ExecuteEliminarCliente(item);
                });
            }
        }

        bool puedeLlamar;

        public Command LlamarClienteCommand
        {
            get
            {
                return new Command((e) =>
                {
                    Cliente cliente = e as Cliente;
                    ExecuteLlamarCliente(cliente);
                }, (e) =>
                {
                    // Enabled only for a customer with a non-blank phone; a null parameter
                    // disables it.
                    Cliente cliente = e as Cliente;
                    if (e != null)
                        return puedeLlamar = string.IsNullOrWhiteSpace(cliente.Telefono) ? false : true;
                    else
                        return false;
                });
            }
        }

        bool puedeVerMapa;

        public Command PosicionMapsCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    Cliente item = e as Cliente;
                    await ExecuteAbrirMapaCliente(item);
                }, (e) =>
                {
                    Cliente cliente = e as Cliente;
                    // Latitude and longitude both 0 count as no position, so the map button is
                    // disabled for that row.
                    if (e != null)
                        return puedeVerMapa = !(cliente.Latitud == 0 && cliente.Longitud==0) ? true : false;
                    else
                        return false;
                });
            }
        }

        void ExecuteLlamarCliente(Cliente item)
        {
            if (!string.IsNullOrWhiteSpace(item.Telefono))
                puedeLlamar = true;
            // PhoneDialer opens the device dialer with the number.
            PhoneDialer.Open(item.Telefono);
        }

        async Task ExecuteAbrirMapaCliente(Cliente item)
        {
            if (item.Latitud == 0 && item.Longitud == 0)
                puedeVerMapa = false;
            else
                puedeVerMapa = true;
            // Opens the device's map app at the customer's coordinates.
            await Map.OpenAsync(item.Latitud, item.Longitud);
        }

        async Task ExecuteEliminarCliente(Cliente item)
        {
           // Deletes only after the user confirms.
           bool respuesta = await UserDialogs.Instance.ConfirmAsync("Desea borrar este cliente", "Borrar", "Si", "No");
            if(respuesta)
            {
                await _clienteRepositories.Delete(item.IdCliente);
                // Reloads all customers, so any search filter is dropped.
                await LoadClientes();
            }
        }

        async Task Regresar()
        {
            await Shell.Current.GoToAsync($"..");
        }

        public ICommand LoadClientesCommand
        {
            get
            {
                if (loadClientesCommand == null)
                {
                    loadClientesCommand = new Command(async () => await LoadClientes());
                }
                return loadClientesCommand;
            }
        }

        Command loadClientesCommand;

        async Task LoadClientes()
        {
            // Replaces the list with every stored customer.
            Clientes = await _clienteRepositories.Gets();
        }

        
        public ICommand LoadClienteTempPedidoCommand
        {
            get
            {
                if (loadClienteTempPedidoCommand == null)
                {
                    loadClienteTempPedidoCommand = new Command(async () => await Cargar());
                }
                return loadClienteTempPedidoCommand;
            }
        }

        Command loadClienteTempPedidoCommand;

        public ICommand CrearClienteCommand
        {
            get
            {
                if (crearClienteCommand == null)
                {
                    crearClienteCommand = new Command(async () => await CrearCliente());
                }
                return crearClienteCommand;
            }
        }
        Command crearClienteCommand;

        /// <summary>
        /// Opens the form through the route of the current flow and passes tipopantalla so the form
        /// keeps that flow; other flows pass none, so the form uses flow 0.
        /// </summary>
        async Task CrearCliente()
        {
            
            if (tipoPantalla == 0)
                await Shell.Current.GoToAsync($"//PedidoPage/ClientesPage/ClientePedidoPage?tipopantalla=0");
            else if (tipoPantalla == 1)
                await Shell.Current.GoToAsync($"//CobroPage/CobroDetallePage/ClientesPage/ClientePedidoPage?tipopantalla=1");
            else
                await Shell.Current.GoToAsync($"//ClientesPage/ClientePedidoPage");

        }

        public ICommand ObtenerCoordenadasCommand
        {
            get
            {
                if (obtenerCoordenadasCommand == null)
                {
                    obtenerCoordenadasCommand = new Command(async () => await ObtenerCoordenadas());
                }
                return obtenerCoordenadasCommand;
            }
        }

        Command obtenerCoordenadasCommand;

        async Task ObtenerCoordenadas()
        {
            try
            {
                // Customers with validated coordinates keep them; the form is refreshed either
                // way.
                if (!Cliente.CoordenadasValidadas)
                {
                    var locacion = await Geolocation.GetLocationAsync();
                    Cliente.Longitud = locacion.Longitude;
                    Cliente.Latitud = locacion.Latitude;
                }
                // Latitud and Longitud were set on the draft in place, so the change is raised by
                // hand.
                OnPropertyChanged(nameof(Cliente));
            }
            catch (Exception)
            {

                // Any failure, including a GPS that is off, ends up as this message.
                await UserDialogs.Instance.AlertAsync("No esta activo el GPS, por favor enciendalo e intente nuevamente", "GPS apagado", "Ok");
            }
        }

        public ICommand ObtenerCoordenadasPrincipalCommand
        {
            get
            {
                if (obtenerCoordenadasPrincipalCommand == null)
                {
                    // CanExecute disables reading for a customer whose coordinates are validated;
                    // a null parameter leaves it enabled.
                    obtenerCoordenadasPrincipalCommand = new Command(async (e) => await ObtenerCoordenadasPrincipal(e),(e)=> {
                        Cliente cliente = e as Cliente;
                        if (e != null)
                            return cliente.CoordenadasValidadas?false:true;
                        else
                            return true;
                    });
                }
                return obtenerCoordenadasPrincipalCommand;
            }
        }

        Command obtenerCoordenadasPrincipalCommand;

        async Task ObtenerCoordenadasPrincipal(object cliente)
        {
            try
            {
                // The row's customer comes as the command parameter.
                Cliente clienteeditar = cliente as Cliente;
                
                if (!clienteeditar.CoordenadasValidadas)
                {
                    UserDialogs.Instance.ShowLoading("Leyendo coordenadas");
                    var locacion = await Geolocation.GetLocationAsync();
                    clienteeditar.Longitud = locacion.Longitude;
                    clienteeditar.Latitud = locacion.Latitude;
                    // Status 1 is stored together with the new coordinates.
                    clienteeditar.Status = 1;
                    await _clienteRepositories.Update(clienteeditar);
                    // Reloads the full list so the row shows the stored values.
                    await LoadClientes();
                }
                else
                    UserDialogs.Instance.Toast("Cliente con las coordenadas validadas, no pueden ser nuevamente leidas");
            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync("No esta activo el GPS, por favor enciendalo e intente nuevamente", "GPS apagado", "Ok");
            }
            finally
            {
                // Hides the loading indicator whether the update succeeded or failed.
                UserDialogs.Instance.HideLoading();
            }
            
        }

        public ICommand ValidarRifCliente
        {
            get
            {
                if (validarRifCliente == null)
                {
                    validarRifCliente = new Command(async () => await PerformValidarRifCliente());
                }
                return validarRifCliente;
            }
        }

        /// <summary>
        /// Looks for a stored customer with exactly the typed RIF, comparing case-sensitively. On
        /// Si it opens that customer's form; on No it clears the form by replacing the draft with
        /// an empty one.
        /// </summary>
        async Task PerformValidarRifCliente()
        {
            var rif = Cliente.Rif;
            var clientes = await _clienteRepositories.Gets();
            var cliente =  clientes.Where(x => x.Rif == rif)
                .FirstOrDefault();
            if(cliente!=null)
            {
                bool respuesta = await UserDialogs.Instance.
                    ConfirmAsync("El cliente ya existe con este RIF, ¿Desea Editarlo?", "Rif existe", "Si","No");
                if (respuesta)
                    await Shell.Current.GoToAsync($"//PedidoPage/ClientesPage/ClientePedidoPage?idcliente={cliente.IdCliente}");
                else
                    Cliente =new TempPedido();
            }
        }

        Command validarRifCliente;


    }
}
