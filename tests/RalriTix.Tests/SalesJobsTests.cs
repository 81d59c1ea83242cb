/*
 * Runs the sales jobs through phone commands on the shared app and checks the screens they print,
 * reading counts, codes and chart values back with regular expressions. Data carries over between
 * tests, so each test compares values before and after its own step, or makes records with Guid
 * fragments in their names, in place of assuming fixed totals. Some tests start a separate phone
 * process with a data folder of its own to see a first run. The geolocation variables set here
 * stay in this process's environment for the tests that follow.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BraneVel.Interfases;
using CommonServiceLocator;
using Xunit;

namespace RalriTix.Tests
{
    /// <summary>
    /// The sales jobs on the stand-in phone, on data synced from the server stand-in: main page,
    /// products, the order, clients, collections, the upload. The app's data is shared by the
    /// collection, so each test makes what it needs and checks what it changed.
    /// </summary>
    [Collection("app")]
    public class SalesJobsTests
    {
        readonly AppFixture _app;

        public SalesJobsTests(AppFixture app)
        {
            _app = app;
            // Runs before every test: the first call logs in and syncs, later calls only log in
            // again when an earlier test left the app on the login page.
            _app.LoggedInAndSynced();
        }

        /// <summary>
        /// Takes the last "label: n" on the screen, since output from several commands can show a
        /// label more than once; "Pedidos: 4 ... Pedidos: 5" gives 5, and "Pedidos por sincronizar"
        /// does not match "Pedidos: ".
        /// </summary>
        static int Number(string screen, string label) =>
            int.Parse(Regex.Matches(screen, Regex.Escape(label) + @": (\d+)").Last().Groups[1].Value);

        /// <summary>
        /// The space before the month number keeps month 1 from matching inside "11="; the last
        /// chart line printed wins.
        /// </summary>
        static int Month(string screen, int month) =>
            int.Parse(Regex.Matches(screen, "Bar DataSet 1:.* " + month + @"=(\d+)").Last().Groups[1].Value);

        /// <summary>
        /// Compares last occurrences, so the most recent listing in a multi-command output decides
        /// the order.
        /// </summary>
        static bool Before(string screen, string first, string second) =>
            screen.LastIndexOf(first) < screen.LastIndexOf(second);

        /// <summary>Saves a collection of one line and gives back its code.</summary>
        string SaveCollection(string method, string client, string amount)
        {
            // Collection first cancels any collection in progress, so the saved one holds only
            // this line.
            _app.Collection(AppFixture.Line(method, client, amount).Append("tap Guardar cobro").ToArray());
            var list = _app.Do("go //CobrosListadoPage");
            // Takes the highest number among the "n-xxx" codes on the list, then reads back the
            // whole code for it, e.g. 12 gives "12-" plus its suffix.
            var n = AppFixture.Codes(list, @"item: (\d+)-\w+ \|").Max();
            return Regex.Match(list, "item: (" + n + @"-\w+) \|").Groups[1].Value;
        }

        [Fact]
        public void Main_page_shows_counts_pending_the_last_orders_and_the_monthly_chart()
        {
            // The month is read from the clock at the start, to pick the chart bar the new order
            // counts in.
            var month = DateTime.Now.Month;
            var before = _app.Do("go //PedidoPage", "go //PrincipalPage");
            var code = _app.SaveOrder("Agua", "1", "Bodega");
            var after = _app.Do("go //PrincipalPage");
            // Six products come from the synced catalogue; clients are only bounded below because
            // other tests add and delete them.
            Assert.Equal(6, Number(after, "Productos"));
            Assert.True(Number(after, "Clientes") >= 3);
            Assert.Equal(Number(before, "Pedidos") + 1, Number(after, "Pedidos"));
            Assert.Equal(Number(before, "Pedidos por sincronizar") + 1, Number(after, "Pedidos por sincronizar"));
            Assert.Matches(@"Cobros por sincronizar: \d+", after);
            // The new order adds one to the current month's bar.
            Assert.Equal(Month(before, month) + 1, Month(after, month));
            // One Agua at 0.50 gives the 0.50 shown beside the new code among the last orders.
            Assert.Contains($"item: {code} | Bodega La Esquina | 0.50", after);
        }

        [Fact]
        public void Products_list_search_groups_sorts_and_images()
        {
            var page = _app.Open("Pedido", "go //PedidoPage/ProductsPage");
            Assert.Contains("Agua 500 ml", page);
            // Picking the Viveres group hides products outside it; the list then stands in the
            // first sort, by description descending.
            var viveres = _app.Do("tap Viveres");
            Assert.DoesNotContain("Agua 500 ml", viveres);
            // Each sort lists in the order its name says; the first is "Descripcion desc".
            Assert.True(Before(viveres, "Arroz 1 kg", "Aceite 1 l"));
            Assert.True(Before(_app.Do("tap Descripcion asc"), "Aceite 1 l", "Arroz 1 kg"));
            Assert.True(Before(_app.Do("tap Codigo desc"), "000203", "000201"));
            Assert.True(Before(_app.Do("tap Codigo asc"), "000201", "000203"));
            // The images of the products shown are fetched once and kept beside the database.
            for (var i = 0; i < 50 && !File.Exists(Path.Combine(_app.Data, "p201.png")); i++)
                System.Threading.Thread.Sleep(100);
            // The check polls up to 50 times every 100 ms, because the image file can appear after
            // the command has returned.
            Assert.True(File.Exists(Path.Combine(_app.Data, "p201.png")));
            _app.Do("type Buscar producto = cola");
            // Typing only sets the text; the search runs on submit.
            var found = _app.Do("submit Buscar producto");
            Assert.Contains("Resultado de busqueda", found);
            Assert.Contains("Refresco cola 2 l", found);
            Assert.DoesNotContain("Arroz", found);
        }

        [Fact]
        public void With_no_catalogue_and_no_network_the_products_page_tries_the_sync_once()
        {
            // A fresh phone logs in online, so it has credentials but no catalogue, then goes
            // offline before opening the products.
            var phone = _app.NewPhone("type Email = " + AppFixture.Email, "type Contraseña = " + AppFixture.Password,
                "tap Iniciar sesion", "network none", "tap Productos");
            Assert.Contains("Sin internet", phone);
            // Single means the sync prompt shows exactly once, not again on each failed attempt.
            Assert.Single(Regex.Matches(phone, "Se procedera a sincronizar los productos"));
        }

        [Fact]
        public async Task Adding_a_product_asks_the_quantity_and_stores_the_draft_line()
        {
            // Draft cancels the order in progress first; Agregar shows a prompt, and the next
            // command, "2", is read as its answer.
            var asked = _app.Draft("go //PedidoPage/ProductsPage", "tap Agregar @ Refresco");
            Assert.Contains("[prompt] Ingrese cantidad", asked);
            Assert.Contains("Se guardo el producto en el pedido", _app.Do("2"));
            // Two at 2.10 each give 4.20.
            Assert.Contains("Refresco cola 2 l | x 2 | 4.20", _app.Do("back"));
            // The line keeps the product's tax type.
            var lines = await ServiceLocator.Current.GetInstance<ITempPedidosDetalleRepositories>().Gets();
            // Read straight from the draft-line repository in this process, through the service
            // locator the app set up.
            Assert.Equal(1, lines.Single(x => x.DescripcionProducto == "Refresco cola 2 l").TipoIva);
        }

        [Fact]
        public void The_current_order_removes_picks_the_client_calls_saves_and_cancels()
        {
            var lines = _app.Draft("go //PedidoPage/ProductsPage", "tap Agregar @ Agua", "3", "tap Agregar @ Jugo", "1", "back");
            // Three Agua at 0.50 and one Jugo at 1.80 make 3.30; removing Jugo below leaves 1.50.
            Assert.Contains("Total: 3.30", lines);
            // An order with lines but no client is refused.
            Assert.Contains("No se puede guardar sin productos o sin cliente", _app.Do("tap Guardar pedido"));
            _app.Do("tap Quitar @ Jugo");
            var removed = _app.Do("y");
            Assert.DoesNotContain("Jugo", removed);
            Assert.Contains("Total: 1.50", removed);
            Assert.Contains("Cliente: Abastos El Centro", _app.Do("tap Cliente", "tap Seleccionar @ Abastos"));
            // Llamar dials the phone number of the client just picked for the order.
            Assert.Contains("[dialer] calling 584120000502", _app.Do("tap Llamar"));
            // The codes are taken before the save so the new one can be told apart.
            var codes = AppFixture.Codes(_app.Do("go //PedidosListadoPage"), @"V07-(\d+)");
            _app.Open("Pedido");
            var saved = _app.Do("tap Guardar pedido");
            Assert.Contains("Se guardo correctamente", saved);
            // After a successful save the page starts over with no client.
            Assert.Contains("Cliente: Sin Cliente", saved);
            var list = _app.Do("go //PedidosListadoPage");
            Assert.Equal(codes.Length + 1, AppFixture.Codes(list, @"V07-(\d+)").Length);
            // DefaultIfEmpty(0) lets the comparison hold when no order had been saved before.
            Assert.True(AppFixture.Codes(list, @"V07-(\d+)").Max() > codes.DefaultIfEmpty(0).Max());

            // Cancelling asks for confirmation; "y" empties the lines and the total drops to 0.00.
            var cancelled = _app.Draft("go //PedidoPage/ProductsPage", "tap Agregar @ Agua", "1", "back", "tap Cancelar pedido", "y");
            Assert.Contains("Pedido actual limpiado", cancelled);
            Assert.Contains("Total: 0.00", cancelled);
        }

        [Fact]
        public void Saved_orders_list_opens_and_deletes()
        {
            var code = _app.SaveOrder("Jugo", "4", "Bodega");
            // The trailing " |" keeps a code such as V07-1 from also matching V07-12.
            var open = _app.Do("tap Ver @ " + code + " |");
            Assert.Contains("Pedido: " + code, open);
            // Four Jugo at 1.80 each give 7.20.
            Assert.Contains("Jugo de naranja 1 l | x 4 | 7.20", open);
            // A saved order opens read-only, without the save button.
            Assert.DoesNotContain("Guardar pedido", open);
            _app.Do("back", "tap Eliminar @ " + code + " |");
            Assert.DoesNotContain(code + " |", _app.Do("y"));
        }

        [Fact]
        public void Clients_search_call_map_position_edit_and_delete()
        {
            // The device position that Ubicar and Obtener coordenadas read.
            Environment.SetEnvironmentVariable("PHONE_LATITUDE", "10.25");
            Environment.SetEnvironmentVariable("PHONE_LONGITUDE", "-67.5");
            _app.Do("go //ClientesPage", "type Buscar cliente = norte");
            var found = _app.Do("submit Buscar cliente");
            Assert.Contains("Mercado Norte", found);
            Assert.DoesNotContain("Bodega", found);
            // A client matching two words is listed once, and a double space matches nobody more.
            _app.Do("type Buscar cliente = mercado  norte");
            found = _app.Do("submit Buscar cliente");
            Assert.Single(Regex.Matches(found, "item: Mercado Norte"));
            Assert.DoesNotContain("Bodega", found);
            Assert.Contains("[dialer] calling 584120000503", _app.Do("tap Llamar @ Mercado"));
            // Clearing the search and submitting lists every client again; Mapa on Bodega opens
            // its stored position, not the device's.
            Assert.Contains("[map] 10.5, -66.9", _app.Do("type Buscar cliente = ", "submit Buscar cliente", "tap Mapa @ Bodega"));
            // Ubicar stores the device position on Abastos, which its Mapa then opens.
            _app.Do("tap Ubicar @ Abastos");
            Assert.Contains("[map] 10.25, -67.5", _app.Do("tap Mapa @ Abastos"));
            _app.Open("Pedido", "go //ClientesPage");
            Assert.Contains("entry \"Rif\": J-00000501-1", _app.Do("tap Editar @ Bodega"));
            _app.Do("go //ClientesPage", "tap Eliminar @ Mercado");
            Assert.DoesNotContain("Mercado Norte", _app.Do("y"));
        }

        [Fact]
        public void Client_form_checks_the_rif_and_saves_a_new_client_then_an_edit()
        {
            Environment.SetEnvironmentVariable("PHONE_LATITUDE", "10.25");
            Environment.SetEnvironmentVariable("PHONE_LONGITUDE", "-67.5");
            // Eight hex characters of a new Guid give a RIF no earlier run has used.
            var rif = "J-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            _app.Draft("go //ClientesPage", "tap Nuevo cliente");
            // Typing a RIF that another client holds asks for confirmation; answering "n" empties
            // the field.
            Assert.Contains("[confirm] Rif existe", _app.Do("type Rif = J-00000502-2"));
            // Carriage returns are removed so the empty-field line compares the same on any
            // platform.
            Assert.Contains("entry \"Rif\": \n", _app.Do("n").Replace("\r", ""));
            var form = _app.Do("type Rif = " + rif, "type Razon social = Kiosco " + rif, "pick Zona = Zona Este", "tap Obtener coordenadas");
            // Obtener coordenadas fills the form from PHONE_LATITUDE and PHONE_LONGITUDE.
            Assert.Contains("Latitud: 10.25", form);
            _app.Do("tap Guardar cliente");
            Assert.Contains("Kiosco " + rif + " | Rif: " + rif, _app.Do("go //ClientesPage"));
            _app.Do("tap Editar @ Kiosco " + rif, "type Telefono = 584129990000", "tap Guardar cliente");
            Assert.Contains("Kiosco " + rif + " | Rif: " + rif + " | Telefono: 584129990000", _app.Do("go //ClientesPage"));
        }

        [Fact]
        public void An_edit_from_the_clients_page_with_no_order_in_progress_is_stored_on_the_client()
        {
            // Draft empties the order first, so no order is in progress when the client is edited.
            _app.Draft("go //ClientesPage", "tap Editar @ Bodega", "type Telefono = 584120000511", "tap Guardar cliente");
            Assert.Contains("Bodega La Esquina | Rif: J-00000501-1 | Telefono: 584120000511", _app.Do("go //ClientesPage"));
        }

        [Fact]
        public void On_a_new_phone_the_order_page_shows_the_client_saved_from_the_clients_page()
        {
            var output = _app.NewPhone($"type Email = {AppFixture.Email}", $"type Contraseña = {AppFixture.Password}", "tap Iniciar sesion",
                "tap Sincronizar", "tap Clientes", "tap Editar @ Abastos", "tap Guardar cliente");
            // Only the output after the last echo of "> tap Guardar cliente" is searched, so an
            // earlier screen cannot satisfy the check.
            Assert.Contains("Cliente: Abastos El Centro", output.Substring(output.LastIndexOf("> tap Guardar cliente")));
        }

        [Fact]
        public void A_collection_line_needs_an_amount_a_method_and_a_client()
        {
            _app.Collection("tap Registrar pago");
            // The checks come in a fixed order: amount first, then payment method, then client,
            // each message shown once the one before is met.
            Assert.Contains("No se puede guardar con el monto en cero", _app.Do("tap Guardar pago"));
            Assert.Contains("sin forma de pago seleccionada", _app.Do("type Monto = 3", "tap Guardar pago"));
            Assert.Contains("sin seleccionar un cliente", _app.Do("pick Forma de pago = Efectivo dolares", "tap Guardar pago"));
            // Regresar leaves the line form without adding a line.
            Assert.Contains("(empty list)", _app.Do("tap Regresar"));
        }

        [Fact]
        public void The_current_collection_totals_per_currency_saves_and_cancels()
        {
            // Totals are kept per currency: the dollar line gives $ 12.50, the Pago movil line
            // counts in bolivares as Bs 100.00.
            var page = _app.Collection(AppFixture.Line("Efectivo dolares", "Bodega", "12.5").Concat(AppFixture.Line("Pago movil", "Abastos", "100")).ToArray());
            Assert.Contains("Abastos El Centro | Pago movil | 100.00", page);
            Assert.Contains("$ 12.50", page);
            Assert.Contains("Bs 100.00", page);
            var before = AppFixture.Codes(_app.Do("go //CobrosListadoPage"), @"item: (\d+)-\w+ \|");
            // Saving clears the current collection, so its list shows empty right after.
            var saved = _app.Do("go //CobroPage", "tap Guardar cobro");
            Assert.Contains("Se guardo correctamente", saved);
            Assert.Contains("(empty list)", saved);
            var after = AppFixture.Codes(_app.Do("go //CobrosListadoPage"), @"item: (\d+)-\w+ \|");
            Assert.Equal(before.Length + 1, after.Length);
            Assert.True(after.Max() > before.DefaultIfEmpty(0).Max());

            var cancelled = _app.Collection(AppFixture.Line("Efectivo dolares", "Bodega", "1").Append("tap Cancelar cobro").Append("y").ToArray());
            Assert.Contains("Cobro actual limpiado", cancelled);
            Assert.Contains("$ 0.00", cancelled);
        }

        [Fact]
        public void Saved_collections_list_opens_and_deletes()
        {
            // SaveCollection gives back the full code, number and suffix, used to find the row.
            var code = SaveCollection("Efectivo bolivares", "Abastos", "40");
            var open = _app.Do("tap Ver @ " + code + " |");
            Assert.Contains("Abastos El Centro | Efectivo bolivares | 40.00", open);
            Assert.DoesNotContain("Guardar cobro", open);
            _app.Do("back", "tap Eliminar @ " + code + " |");
            Assert.DoesNotContain(code + " |", _app.Do("y"));
        }

        [Fact]
        public void The_shell_shows_a_toast_when_the_connectivity_changes()
        {
            try
            {
                // "network none" sets the access the app sees, and the shell prints a toast with
                // the new value.
                Assert.Contains("[toast] None", _app.Do("network none"));
            }
            finally
            {
                // Run in finally so later tests get the machine's own network state back even when
                // the first assertion fails.
                Assert.Contains("[toast] Internet", _app.Do("network auto"));
            }
        }

        [Fact]
        public void Sync_uploads_pending_clients_orders_and_collections()
        {
            // An edit of the order's client leaves the client pending, under its server id.
            _app.Draft("tap Cliente", "tap Seleccionar @ Abastos", "tap Cliente", "tap Editar @ Abastos",
                "type Persona contacto = Luis", "tap Guardar cliente");
            // A new RIF per run, so the client comes down from the server exactly once after the
            // upload.
            var rif = "J-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            _app.Draft("go //ClientesPage", "tap Nuevo cliente", "type Rif = " + rif, "type Razon social = Kiosco " + rif,
                "pick Zona = Zona Este", "tap Guardar cliente");
            // An order and a collection for the same client, both left pending until the sync.
            _app.SaveOrder("Agua", "2", "Abastos");
            SaveCollection("Efectivo dolares", "Abastos", "5");
            var pending = _app.Do("go //PrincipalPage");
            Assert.True(Number(pending, "Clientes por sincronizar") > 0);
            Assert.True(Number(pending, "Pedidos por sincronizar") > 0);
            Assert.True(Number(pending, "Cobros por sincronizar") > 0);
            var synced = _app.Do("tap Sincronizar");
            Assert.Contains("Se finaliza la sincronizacion", synced);
            // After the sync every pending count is zero.
            Assert.Equal(0, Number(synced, "Clientes por sincronizar"));
            Assert.Equal(0, Number(synced, "Pedidos por sincronizar"));
            Assert.Equal(0, Number(synced, "Cobros por sincronizar"));
            var clients = _app.Do("go //ClientesPage");
            Assert.Single(Regex.Matches(clients, "item: Abastos El Centro"));
            // The server keeps what it received: the new client comes down once, the edit stays.
            Assert.Single(Regex.Matches(clients, "item: Kiosco " + rif));
            // The edited contact person is still on the client after the sync brought the server's
            // data back down.
            Assert.Contains("entry \"Persona contacto\": Luis", _app.Draft("tap Cliente", "tap Editar @ Abastos"));
        }

        [Fact]
        public void A_client_saved_without_a_rif_does_not_stop_the_sync_and_stays_pending()
        {
            // "Puesto " is seven characters, so Substring(7) below gives the eight hex characters,
            // and the RIF becomes "J-" followed by them.
            var name = "Puesto " + Guid.NewGuid().ToString("N").Substring(0, 8);
            _app.Draft("go //ClientesPage", "tap Nuevo cliente", "type Razon social = " + name, "pick Zona = Zona Centro",
                "tap Guardar cliente");
            _app.SaveOrder("Agua", "1", "Bodega");
            var synced = _app.Do("go //PrincipalPage", "tap Sincronizar");
            Assert.Contains("Se finaliza la sincronizacion", synced);
            Assert.Equal(0, Number(synced, "Pedidos por sincronizar"));
            // The other pending items are uploaded; only the client without a RIF is left pending.
            Assert.Equal(1, Number(synced, "Clientes por sincronizar"));
            // With its RIF typed in, the next sync takes it, and it is listed once.
            _app.Draft("go //ClientesPage", "tap Editar @ " + name, "type Rif = J-" + name.Substring(7), "tap Guardar cliente");
            Assert.Equal(0, Number(_app.Do("go //PrincipalPage", "tap Sincronizar"), "Clientes por sincronizar"));
            // Listed once after the second sync: the upload of the edited client does not add a
            // second copy.
            Assert.Single(Regex.Matches(_app.Do("go //ClientesPage"), "item: " + name));
        }
    }
}
