/*
 * Sets up the app's Shell: it registers six page types as named routes, shows every network change
 * as a toast, and runs the binding context's CargarVendedorCommand whenever a flyout item appears.
 */
using RalriTix.ViewModels;
using RalriTix.Views;
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Xamarin.CommunityToolkit.Effects.TouchEffect;

namespace RalriTix
{
    [Preserve(AllMembers = true)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Any exception from loading the XAML or registering routes is shown as an alert and
            // swallowed, so the remaining routes and the connectivity subscription are then
            // skipped.
            try
            {
                InitializeComponent();

                Routing.RegisterRoute(nameof(ClientePedidoPage), typeof(ClientePedidoPage));
                Routing.RegisterRoute(nameof(ClientesPage), typeof(ClientesPage));
                Routing.RegisterRoute(nameof(CobroDetallePage), typeof(CobroDetallePage));
                Routing.RegisterRoute(nameof(PedidoPage), typeof(PedidoPage));
                Routing.RegisterRoute(nameof(CobroPage), typeof(CobroPage));
                Routing.RegisterRoute(nameof(ProductsPage), typeof(ProductsPage));
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
            }
        }

        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var access = e.NetworkAccess;
            var profiles = e.ConnectionProfiles;
            // The parts are joined with no separators, so Internet access, WiFi and one profile
            // give "InternetWiFi1"; an empty profile list prints the enum's default value.
            Acr.UserDialogs.UserDialogs.Instance.Toast(access.ToString() + profiles.FirstOrDefault().ToString() + profiles.Count().ToString());
        }

        private void FlyoutItem_Appearing(object sender, EventArgs e)
        {
            // The cast throws if BindingContext is not an AppShellViewModel; the view model is
            // passed as its own command parameter.
            var vm = (AppShellViewModel)BindingContext;

            vm.CargarVendedorCommand.Execute(vm);
        }
    }
}
