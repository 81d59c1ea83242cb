/*
 * Checks login against the running server and, with the server process stopped, against the
 * credentials the app kept from its last online login; also logout and the app's network check.
 * Tests that stop the server start it again in finally, because every other test in the collection
 * relies on that process.
 */
using RalriTix.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class LoginTests
    {
        readonly AppFixture _app;

        public LoginTests(AppFixture app) => _app = app;

        [Fact]
        public void Online_login_refuses_a_wrong_password_and_opens_the_main_page_with_the_right_one()
        {
            // A wrong password leaves the app on the login page with the e-mail still typed, so
            // the next step only retypes the password.
            var wrong = _app.Login("mala");
            Assert.Contains("Usuario o contraseña incorrectos", wrong);
            Assert.Contains("//LoginPage", _app.Phone.Screen());

            var right = _app.Do("type Contraseña = " + AppFixture.Password, "tap Iniciar sesion");
            Assert.Contains("//PrincipalPage", right);
            var flyout = _app.Do("flyout");
            Assert.Contains("Ana Perez", flyout);
            Assert.Contains("V07", flyout);
        }

        [Fact]
        public void Offline_login_checks_the_stored_email_and_password()
        {
            _app.Login();
            // With the server gone, a login can only succeed by matching what the earlier online
            // login stored.
            _app.StopServer();
            try
            {
                Assert.Contains("Usuario o contraseña incorrectos", _app.Login("mala"));
                var right = _app.Do("type Contraseña = " + AppFixture.Password, "tap Iniciar sesion");
                Assert.Contains("//PrincipalPage", right);
                Assert.Contains("Ana Perez", _app.Do("flyout"));
                // A phone where no one has logged in online has no credentials to match, not even blank ones.
                var fresh = _app.NewPhone("network none", "tap Iniciar sesion");
                Assert.Contains("Usuario o contraseña incorrectos", fresh);
                Assert.DoesNotContain("//PrincipalPage", fresh);
            }
            finally
            {
                _app.StartServer();
            }
        }

        [Fact]
        public void Logout_from_the_flyout_goes_back_to_the_login_page()
        {
            _app.Login();
            var flyout = _app.Do("flyout");
            Assert.Contains("Version", flyout);
            var after = _app.Do("tap CERRAR SESION");
            Assert.Contains("//LoginPage", after);
        }

        [Fact]
        public async System.Threading.Tasks.Task The_network_check_answers_whether_the_server_can_be_reached()
        {
            // The check follows whether the server answers: it turns false once the server process
            // stops, while the machine's interfaces stay up.
            var check = DependencyService.Get<INetworkAvailable>();
            Assert.True(await check.IsNetworkAvailable());
            _app.StopServer();
            try
            {
                Assert.False(await check.IsNetworkAvailable());
            }
            finally
            {
                _app.StartServer();
            }
        }
    }
}
