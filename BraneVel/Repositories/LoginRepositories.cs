/*
 * Signs a Vendedor in either online or against stored settings, and records the session in the
 * Configuracion row. Online login posts the credentials, refreshes settings from the server, then
 * writes the seller's data into Configuracion. Offline login compares against the email and
 * password that an earlier login saved there. Both paths and Logout go through
 * actualizarConfiguracion, and each fills CodigoTelefono with a random five-character code when it
 * is blank.
 */
using Newtonsoft.Json;
using BraneVel.Constants;
using BraneVel.CustomExceptions;
using BraneVel.Interfases;
using BraneVel.Services;
using GaldaLio;
using GaldaLio.Models;
using GaldaLio.ModelsRequest;
using GaldaLio.ModelsResponse;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms.Internals;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class LoginRepositories : ILoginRepositories
    {
        private DatabaseContext _databaseContext;
        private IConfigurationRepositories _configuracionRepositories;
        public LoginRepositories(DatabaseContext _context,IConfigurationRepositories configurationRepositories)
        {
            _databaseContext = _context;
            _configuracionRepositories = configurationRepositories;
        }
        public Task<bool> ChangePassword(string OldPassword, string NewPassword)
        {
            throw new NotImplementedException();
        }

        public async Task<Vendedor> Login(string Email, string Password,HttpClient httpClient)
        {
            UserDialogs.Instance.Toast("Validando login");
            // Uses the three-argument Post, so the LoginRequest goes as a JSON body on the
            // caller's HttpClient.
            HttpResponseMessage respuesta = await ApiService<Vendedor, LoginRequest>.Post(AppConstants.LoginPostUrl,
                                            new LoginRequest()
                                            {
                                                Password = Password,
                                                Email = Email,
                                            },httpClient);
            // On success the body is parsed into a Vendedor, and settings are synced before the
            // seller's data is written, so that later write reads the row with the synced fields
            // already stored.
            if (respuesta.IsSuccessStatusCode)
            {
                UserDialogs.Instance.Toast("Login correcto");
                Vendedor vendedor = JsonConvert.DeserializeObject<Vendedor>(await respuesta.Content.ReadAsStringAsync());
                await sincronizarConfiguracion();
                await actualizarConfiguracion(vendedor,true);
                return vendedor;
            }
            // A 404 status raises LoginFaultException; any other failed status raises a plain
            // Exception.
            if (respuesta.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                throw new LoginFaultException();
            }
            throw new Exception();
        }

        /// <summary>
        /// Copies admin emails, phones and the config version from the server into the stored
        /// Configuracion. Any failure, whether network or parsing, is shown as a toast and
        /// swallowed, so login goes on with the old settings.
        /// </summary>
        private async Task sincronizarConfiguracion()
        {
            try
            {
                UserDialogs.Instance.Toast("Leyendo configuracion en el servidor");
                // Get does not use the second type argument of ApiService, so int only fills that
                // slot.
                ConfiguracionResponse respuesta = await ApiService<ConfiguracionResponse, int>.Get(AppConstants.ConfigurationUrl);
                UserDialogs.Instance.Toast("Respuesta correcta del servidor");
                Configuracion configuracion = await _configuracionRepositories.Get();
                configuracion.CorreosAdministrativos = respuesta.EmailsAdministracion;
                configuracion.TelefonoAdministrativo = respuesta.TelefonosAdministracion;
                configuracion.VersionConfiguracion = respuesta.VersionConfiguracion;
                if (string.IsNullOrWhiteSpace(configuracion.CodigoTelefono))
                {
                    configuracion.CodigoTelefono = Utils.RandomString();

                }
                await _configuracionRepositories.Update(configuracion);
            }
            catch (System.Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
                
            }
        }

        public async Task<Vendedor> LoginLocalData(string Email, string Password)
        {
            // CodigoTelefono is filled and saved here even when the credentials then fail to
            // match.
            Configuracion configuracion = await _configuracionRepositories.Get();
            if (string.IsNullOrWhiteSpace(configuracion.CodigoTelefono))
            {
                configuracion.CodigoTelefono = Utils.RandomString();
                
                await _configuracionRepositories.Update(configuracion);
            }
            // With no stored email (no online login yet, or after Logout) nobody gets in.
            if (!string.IsNullOrEmpty(configuracion.Email) && configuracion.Email==Email && configuracion.Password==Password)
            {
                
                // The Vendedor is rebuilt from stored settings; Codigo, Id and Nombre are whatever
                // the last actualizarConfiguracion call wrote.
                Vendedor vendedor = new Vendedor()
                {
                    Activo = true,
                    Password = Password,
                    Email = Email,
                    Codigo = configuracion.NroVendedor,
                    Id = configuracion.IdVendedor,
                    Nombre = configuracion.NombreVendedor
                };
                

                await actualizarConfiguracion(vendedor,true);
                return vendedor;
            }
            throw new LoginFaultException();
        }

        /// <summary>
        /// Reads the settings row, overwrites the login flag and seller fields with the given
        /// Vendedor, and saves it through the configuration repository. Exceptions reach the
        /// caller, unlike in sincronizarConfiguracion.
        /// </summary>
        private async  Task actualizarConfiguracion(Vendedor vendedor, bool IsLogeado)
        {
            try
            {
                

                UserDialogs.Instance.Toast("Actualizando configuracion");

                Configuracion configuracion = await _configuracionRepositories.Get();


                configuracion.Loggeado = IsLogeado;
                configuracion.Email = vendedor.Email;
                configuracion.NroVendedor = vendedor.Codigo;
                configuracion.Password = vendedor.Password;
                configuracion.IdVendedor = vendedor.Id;
                configuracion.NombreVendedor = vendedor.Nombre;
                if (string.IsNullOrWhiteSpace(configuracion.CodigoTelefono))
                {
                    configuracion.CodigoTelefono = Utils.RandomString();

                }


                await _configuracionRepositories.Update(configuracion);


                
            }
            catch (Exception )
            {

                throw;
            }
        }


        public async Task<bool> Logout()
        {
            // Only Email, Password and Codigo are set, so Id and Nombre are stored with whatever
            // defaults a new Vendedor has.
            await actualizarConfiguracion(new Vendedor() { Email = "", Password = "", Codigo = "" }, false);
            return true;
        }
    }
}
