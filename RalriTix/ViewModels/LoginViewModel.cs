/*
 * Signs a seller in from the login screen. It checks both the device's internet access and whether
 * the server answers, then logs in online or against local data. It stores the returned seller in
 * the shared static holder and moves to the main page. Wrong credentials and other errors show an
 * alert.
 */
using Acr.UserDialogs;
using BraneVel.CustomExceptions;
using BraneVel.Interfases;
using GaldaLio.Models;
using RalriTix.Interfaces;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RalriTix.ViewModels
{
    /// <summary>
    /// The login screen: against the company server when it can be reached, otherwise against the
    /// email and password stored by the last online login.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
        private readonly ILoginRepositories _loginRepositories;
        private string email;
        private string password;
        private Command loginCommand;

        public LoginViewModel(ILoginRepositories loginRepositories)
        {
            Title = "Iniciar sesion";
            _loginRepositories = loginRepositories;
        }

        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value); }
        }

        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        public ICommand LoginCommand => loginCommand ?? (loginCommand = new Command(async () => await Login()));

        private async Task Login()
        {
            // While a login is running, another invocation of the command returns at once without
            // doing anything.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Because && short-circuits, the server is probed only when the device reports
                // internet access; a false result sends the login to local data.
                bool enLinea = Connectivity.NetworkAccess == NetworkAccess.Internet
                               && await DependencyService.Get<INetworkAvailable>().IsNetworkAvailable();
                Vendedor vendedor = enLinea
                    ? await _loginRepositories.Login(Email, Password, new HttpClient())
                    : await _loginRepositories.LoginLocalData(Email, Password);
                StaticVendor.Instance.VendedorStatic = vendedor;
                // The absolute route replaces the login page with the main page.
                await Shell.Current.GoToAsync("//PrincipalPage");
            }
            catch (LoginFaultException)
            {
                // A LoginFaultException gives the fixed wrong-credentials message; any other
                // exception shows its own message.
                await UserDialogs.Instance.AlertAsync("Usuario o contraseña incorrectos", "Iniciar sesion", "Ok");
            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync(ex.Message, "Iniciar sesion", "Ok");
            }
            finally
            {
                // Cleared in finally so that the command works again after a failure or an alert.
                IsBusy = false;
            }
        }
    }
}
