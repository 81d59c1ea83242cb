using Xunit;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class SyncTests
    {
        readonly AppFixture _app;

        public SyncTests(AppFixture app) => _app = app;

        [Fact]
        public void Sync_downloads_the_catalogue_and_clients_from_the_server()
        {
            _app.LoggedInAndSynced();
            var principal = _app.Do("go //PrincipalPage", "tap Sincronizar");
            Assert.Contains("Se finaliza la sincronizacion", principal);
            Assert.Contains("Productos: 6", principal);
            Assert.Contains("Clientes: 3", principal);
        }
    }
}
