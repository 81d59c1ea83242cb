namespace RalriTix.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Acr.UserDialogs;

    using GaldaLio.Models;

    using BraneVel.Interfases;

    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// AppShellViewModel
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AppShellViewModel : BaseViewModel
    {
        /// <summary>
        /// The product command.
        /// </summary>
        private Command productCommand;

        /// <summary>
        /// The email login.
        /// </summary>
        private string emailLogin;

        /// <summary>
        /// The vendor.
        /// </summary>
        private StaticVendor _vendor;

        /// <summary>
        /// The contraseña.
        /// </summary>
        private string contraseña;

        /// <summary>
        /// The nombre vendedor.
        /// </summary>
        private string nombreVendedor;

        /// <summary>
        /// The codigo vendedor.
        /// </summary>
        private string codigoVendedor;

        /// <summary>
        /// Gets the salir menu item command.
        /// </summary>
        /// <value>
        /// The salir menu item command.
        /// </value>
        public Command SalirMenuItemCommand { get; }

        /// <summary>
        /// Gets the product command.
        /// </summary>
        /// <value>
        /// The product command.
        /// </value>
        public ICommand ProductCommand => this.productCommand ?? (this.productCommand = new Command(async () => await this.Product()));

        /// <summary>
        /// Gets the login command.
        /// </summary>
        /// <value>
        /// The login command.
        /// </value>
        public Command LoginCommand { get; }

        /// <summary>
        /// Gets the cargar vendedor command.
        /// </summary>
        /// <value>
        /// The cargar vendedor command.
        /// </value>
        public Command CargarVendedorCommand { get; }

        /// <summary>
        /// Gets the validate login status command.
        /// </summary>
        /// <value>
        /// The validate login status command.
        /// </value>
        public Command ValidateLoginStatusCommand { get; }

        /// <summary>
        /// The login repositories.
        /// </summary>
        private ILoginRepositories _loginRepositories;

        /// <summary>
        /// The configuration repositories.
        /// </summary>
        private IConfigurationRepositories _configurationRepositories;

        /// <summary>
        /// The synchronize repositories.
        /// </summary>
        private ISyncRepositories _syncRepositories;

        /// <summary>
        /// Gets or sets the email login.
        /// </summary>
        /// <value>
        /// The email login.
        /// </value>
        public string EmailLogin
        {
            get => this.emailLogin;
            // Raises PropertyChanged on every assignment, even when the value is unchanged, so
            // bound views refresh each time.
            set
            {
                this.emailLogin = value;
                this.OnPropertyChanged(nameof(this.EmailLogin));
            }
        }

        /// <summary>
        /// Gets or sets the contraseña.
        /// </summary>
        /// <value>
        /// The contraseña.
        /// </value>
        public string Contraseña
        {
            get => this.contraseña;
            set
            {
                this.contraseña = value;
                this.OnPropertyChanged(nameof(this.Contraseña));
            }
        }

        /// <summary>
        /// Gets or sets the nombre vendedor.
        /// </summary>
        /// <value>
        /// The nombre vendedor.
        /// </value>
        public string NombreVendedor
        {
            get => this.nombreVendedor;
            set
            {
                this.nombreVendedor = value;
                this.OnPropertyChanged(nameof(this.NombreVendedor));
            }
        }

        /// <summary>
        /// Gets or sets the codigo vendedor.
        /// </summary>
        /// <value>
        /// The codigo vendedor.
        /// </value>
        public string CodigoVendedor
        {
            get => this.codigoVendedor;
            set
            {
                this.codigoVendedor = value;
                this.OnPropertyChanged(nameof(this.CodigoVendedor));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppShellViewModel" /> class.
        /// </summary>
        /// <param name="loginRepositories">The login repositories.</param>
        /// <param name="configurationRepositories">The configuration repositories.</param>
        /// <param name="syncRepositories">The synchronize repositories.</param>
        public AppShellViewModel(ILoginRepositories loginRepositories, IConfigurationRepositories configurationRepositories, ISyncRepositories syncRepositories)
        {
            this.SalirMenuItemCommand = new Command(this.OnSalirClicked);
            _loginRepositories = loginRepositories;
            _configurationRepositories = configurationRepositories;
            _syncRepositories = syncRepositories;
            // Awaits the load, so the command finishes only after the vendor data and version have
            // been set.
            this.CargarVendedorCommand = new Command(async () => await this.CargarValores());
            // Vendedor reads through this shared instance, so values written there are visible
            // wherever StaticVendor.Instance is used.
            this._vendor = GaldaLio.Models.StaticVendor.Instance;
            // Not awaited: the call runs at once up to its first await that is still pending, and the
            // rest finishes later; its failures are caught inside and shown in a prompt.
            this.CargarValores();
        }

        /// <summary>
        /// Products this instance.
        /// </summary>
        private async Task Product()
        {
            // The leading "//" makes this an absolute Shell route, replacing the current
            // navigation stack instead of pushing onto it.
            await Shell.Current.GoToAsync("//ProductsPage");
        }

        private GaldaLio.Models.Vendedor _vendedor;

        /// <summary>
        /// Gets or sets the vendedor.
        /// </summary>
        /// <value>
        /// The vendedor.
        /// </value>
        public GaldaLio.Models.Vendedor Vendedor
        {
            // Returns the shared instance's VendedorStatic rather than the backing field.
            get => this._vendor.VendedorStatic;
            set
            {
                _vendedor = value;
                this.OnPropertyChanged(nameof(this.Vendedor));
            }
        }

        private string versionApp;

        /// <summary>
        /// Gets or sets the version application.
        /// </summary>
        /// <value>
        /// The version application.
        /// </value>
        public string VersionApp
        {
            get => this.versionApp;
            set
            {
                this.versionApp = value;
                this.OnPropertyChanged(nameof(this.VersionApp));
            }
        }

        /// <summary>
        /// Cargars the valores.
        /// </summary>
        private async Task CargarValores()
        {
            try
            {
                Configuracion configuracion = await _configurationRepositories.Get();
                // Mutates the object returned by Vendedor instead of assigning the property, so
                // the change notification below has to be raised by hand.
                this.Vendedor.Nombre = configuracion.NombreVendedor;
                this.Vendedor.Codigo = configuracion.NroVendedor;
                this.OnPropertyChanged(nameof(this.Vendedor));
                this.VersionApp = Plugin.VersionTracking.CrossVersionTracking.Current.CurrentVersion;
            }
            catch (Exception ex)
            {
                // The failure is only reported; the view keeps whatever values it already had.
                await UserDialogs.Instance.PromptAsync(ex.Message);
            }
        }

        /// <summary>
        /// On exit clicked.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void OnSalirClicked(object obj)
        {
            // async void so it fits Command's Action<object>; the command cannot await it.
            Configuracion config = await _configurationRepositories.Get();
            config.Loggeado = false;
            // Saved before navigating, so the stored configuration already shows logged out when
            // the login page appears.
            await _configurationRepositories.Update(config);

            // The absolute route resets the Shell stack to the login page.
            await Shell.Current.GoToAsync("//LoginPage");
        }
    }
}
