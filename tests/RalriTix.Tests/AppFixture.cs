using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Phone;
using Xunit;

namespace RalriTix.Tests
{
    /// <summary>
    /// The app on the stand-in phone, pointed at the server stand-in, with its data in a fresh
    /// folder. One phone serves every test: the app is one per process.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string Email = "ana@ventas.example";
        public const string Password = "clave7";

        static readonly string Root = FindRoot();
        Process _server;

        public string Url { get; }
        public string Data { get; } = Path.Combine(Path.GetTempPath(), "ralritix-tests-" + Guid.NewGuid().ToString("N"));
        public string Outbox => Path.Combine(Data, "outbox");
        public PhoneHost Phone { get; } = new PhoneHost();
        public string StartScreen { get; }

        public AppFixture()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            Url = $"http://127.0.0.1:{((System.Net.IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            Directory.CreateDirectory(Data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
            Environment.SetEnvironmentVariable("HOME", Data);
            Environment.SetEnvironmentVariable("PHONE_OUTBOX", Outbox);
            Environment.SetEnvironmentVariable("RUTA_SERVICIO", Url);
            StartServer();
            StartScreen = Phone.Start();
        }

        /// <summary>
        /// Starts the server stand-in and waits until it answers.
        /// </summary>
        public void StartServer()
        {
            var server = NewestServerDll();
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" --urls {Url.TrimEnd('/')}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            _server.OutputDataReceived += (s, e) => { };
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            using var client = new HttpClient();
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    client.GetAsync(Url + "api/SyncItems/GetConfiguracion").Result.EnsureSuccessStatusCode();
                    return;
                }
                catch (Exception)
                {
                    Thread.Sleep(200);
                }
            }
            throw new InvalidOperationException("the server stand-in did not start");
        }

        public void StopServer()
        {
            if (_server != null && !_server.HasExited)
            {
                _server.Kill(true);
                _server.WaitForExit();
            }
            _server = null;
        }

        /// <summary>
        /// Runs the phone commands in turn and gives back all they printed.
        /// </summary>
        public string Do(params string[] commands)
        {
            var output = "";
            foreach (var command in commands)
                output += Phone.Do(command);
            return output;
        }

        /// <summary>
        /// Starts the phone program as a user does, as a new phone with a data folder of its own,
        /// types the commands and quits; gives back all it printed.
        /// </summary>
        public string NewPhone(params string[] commands)
        {
            var data = Directory.CreateDirectory(Path.Combine(Data, "phone-" + Guid.NewGuid().ToString("N"))).FullName;
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Phone.dll")}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["XDG_DATA_HOME"] = data;
            start.Environment["HOME"] = data;
            using var phone = Process.Start(start);
            phone.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            phone.StandardInput.Close();
            var output = phone.StandardOutput.ReadToEnd();
            phone.WaitForExit();
            return output;
        }

        /// <summary>
        /// Logs in from wherever the app is, through the login page, as a user would.
        /// </summary>
        public string Login(string password = Password)
        {
            var screen = Phone.Screen();
            if (!screen.Contains("//LoginPage"))
                Do("tap CERRAR SESION");
            return Do($"type Email = {Email}", $"type Contraseña = {password}", "tap Iniciar sesion");
        }

        /// <summary>
        /// Logged in, with the catalogue, clients and zones downloaded once.
        /// </summary>
        public string LoggedInAndSynced()
        {
            if (!_synced)
            {
                Login();
                Do("go //PrincipalPage", "tap Sincronizar");
                _synced = true;
            }
            else if (Phone.Screen().Contains("//LoginPage"))
                Login();
            return Phone.Screen();
        }

        bool _synced;

        /// <summary>The numbers of the codes like "V07-3" or "3-ABCDE" a list shows.</summary>
        public static int[] Codes(string screen, string pattern) =>
            Regex.Matches(screen, pattern).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        /// <summary>
        /// Opens a page of the menu at its root: a second tap on the menu item drops what was left
        /// open above it.
        /// </summary>
        public string Open(string menu, params string[] steps) =>
            Do(new[] { "go //PrincipalPage", "tap " + menu, "tap " + menu }.Concat(steps).ToArray());

        public string Draft(params string[] steps) =>
            Open("Pedido", new[] { "tap Cancelar pedido", "y" }.Concat(steps).ToArray());

        /// <summary>Saves an order of one product for a client and gives back its code.</summary>
        public string SaveOrder(string product, string quantity, string client)
        {
            Draft("go //PedidoPage/ProductsPage", "tap Agregar @ " + product, quantity, "back",
                "tap Cliente", "tap Seleccionar @ " + client, "tap Guardar pedido");
            return "V07-" + Codes(Do("go //PedidosListadoPage"), @"V07-(\d+)").Max();
        }

        public string Collection(params string[] steps) =>
            Open("Cobro", new[] { "tap Cancelar cobro", "y" }.Concat(steps).ToArray());

        public static string[] Line(string method, string client, string amount) => new[]
        {
            "tap Registrar pago", "pick Forma de pago = " + method, "tap Cliente", "tap Seleccionar @ " + client,
            "type Monto = " + amount, "tap Guardar pago",
        };

        public void Dispose()
        {
            StopServer();
        }

        static string NewestServerDll()
        {
            string best = null;
            foreach (var dir in new[] { Path.Combine(Root, "stubs", "Server", "bin"), Path.Combine(Root, ".slots") })
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "Server.dll", SearchOption.AllDirectories))
                        if (File.Exists(Path.ChangeExtension(f, ".runtimeconfig.json"))
                            && (best == null || File.GetLastWriteTimeUtc(f) > File.GetLastWriteTimeUtc(best)))
                            best = f;
            return best ?? throw new FileNotFoundException("Server.dll: build stubs/Server first");
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "RalriTix.sln")))
                dir = dir.Parent;
            return dir?.FullName ?? throw new DirectoryNotFoundException("RalriTix.sln");
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
