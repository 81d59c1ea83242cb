/*
 * Checks, through the shared app fixture, that the first screen the app shows is the login page
 * with its sign-in button.
 */
using Xunit;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture _app;

        public StartTests(AppFixture app) => _app = app;

        [Fact]
        public void The_app_starts_at_the_login_page()
        {
            Assert.Contains("//LoginPage", _app.StartScreen);
            Assert.Contains("button: Iniciar sesion", _app.StartScreen);
        }
    }
}
