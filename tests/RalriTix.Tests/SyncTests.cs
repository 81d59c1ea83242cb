/*
 * Drives the running app through the shared fixture to check the catalogue and client sync against
 * the local server. One test starts from the main page, checks the counts it reports, that no TCP
 * connection to the server is left open, and that an immediate second product download finds
 * nothing new. The other stops the server so a product download fails, watches the phone screen
 * for the retry dialog, answers it and expects the retried download to succeed. Both start logged
 * in and synced, and reach the sync repository through the service locator.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraneVel.Interfases;
using CommonServiceLocator;
using Xunit;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class SyncTests
    {
        readonly AppFixture _app;

        public SyncTests(AppFixture app) => _app = app;

        [Fact]
        public async Task Sync_downloads_the_catalogue_and_clients_from_the_server()
        {
            _app.LoggedInAndSynced();
            // The count reads /proc/net/tcp and /proc/net/tcp6 and keeps rows whose remote address
            // ends in the server port as four uppercase hex digits and whose state is 01
            // (established); for example, port 5000 is matched as ":1388".
            var open = OpenConnections();
            var principal = _app.Do("go //PrincipalPage", "tap Sincronizar");
            Assert.Contains("Se finaliza la sincronizacion", principal);
            Assert.Contains("Productos: 6", principal);
            Assert.Contains("Clientes: 3", principal);
            // The upload and the download leave no connection open, and the versions are kept, so
            // a download straight after brings nothing new.
            Assert.Equal(open, OpenConnections());
            Assert.False(await ServiceLocator.Current.GetInstance<ISyncRepositories>().SyncGrupoProductos());
        }

        /// <summary>The connections open to the server stand-in's port.</summary>
        int OpenConnections() => new[] { "/proc/net/tcp", "/proc/net/tcp6" }.SelectMany(File.ReadLines)
            .Select(l => l.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            .Count(f => f[2].EndsWith(":" + new System.Uri(_app.Url).Port.ToString("X4")) && f[3] == "01");

        [Fact]
        public async Task A_failed_download_asks_whether_to_retry_and_retries()
        {
            _app.LoggedInAndSynced();
            var sync = ServiceLocator.Current.GetInstance<ISyncRepositories>();
            // An old catalogue version, so that a download that goes through brings products.
            var settings = ServiceLocator.Current.GetInstance<IConfigurationRepositories>();
            var configuracion = await settings.Get();
            configuracion.VersionProductos = "19900101";
            await settings.Update(configuracion);
            // The server is stopped before the download starts, so its first attempt fails and
            // raises the retry dialog.
            _app.StopServer();
            Task<bool> download;
            var output = "";
            try
            {
                // The download runs on a worker thread because it waits on the dialog, while this
                // thread keeps reading the screen to find it.
                download = Task.Run(() => sync.SyncGrupoProductos());
                var clock = Stopwatch.StartNew();
                // Screen output is accumulated, not replaced, until the dialog marker shows up or
                // 20 seconds pass.
                while (!output.Contains("(a dialog waits for your answer)") && clock.Elapsed.TotalSeconds < 20)
                    output += _app.Phone.Screen();
            }
            finally
            {
                // The server is restarted even if the wait throws, so the retry can reach it and
                // later tests in the "app" collection find it running.
                _app.StartServer();
            }
            Assert.Contains("desea reintentar", output);
            // Answering yes retries against the restarted server; the old catalogue version set
            // above makes that retry bring products, so it returns true.
            _app.Do("Si");
            Assert.True(await download.WaitAsync(System.TimeSpan.FromSeconds(20)));
        }
    }
}
