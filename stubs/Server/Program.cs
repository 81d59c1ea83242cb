// Stand-in for the company's server. It answers the four calls the app makes (api/Login,
// api/SyncItems/GetConfiguracion, api/SyncItems/GetItems3/..., api/SyncItems/PostSync) from
// data.json beside it, and serves the product images the catalogue names from imagenes/.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http.Features;

var builder = WebApplication.CreateBuilder(args);
// The whole PostSync upload travels in one form value.
builder.Services.Configure<FormOptions>(o => o.ValueLengthLimit = int.MaxValue);
builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
var app = builder.Build();

var carpeta = AppContext.BaseDirectory;
var opcionesNodo = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
var datos = JsonNode.Parse(File.ReadAllText(Path.Combine(carpeta, "data.json")), opcionesNodo,
    new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
var imagenes = datos["GrupoProductos"].AsArray().SelectMany(g => g["Productos"].AsArray()).SelectMany(p => p["ImagenProductos"].AsArray()).Select(i => (string)i["UrlImagen"]).ToHashSet();

// The last server ids given; the clients PostSync receives join the data in memory while the
// server runs.
long ultimoIdCliente = datos["Clientes"].AsArray().Select(c => (long)c["Id"]).DefaultIfEmpty(0).Max();
long ultimoIdPedido = 0;

// Login: the seller whose e-mail and password match, echoed with the password (the app keeps it
// for the offline login); 404 when no seller matches.
app.MapPost("/api/Login", async (HttpRequest request) =>
{
    var cuerpo = await JsonNode.ParseAsync(request.Body, opcionesNodo);
    var email = (string)cuerpo?["Email"];
    var password = (string)cuerpo?["Password"];
    var vendedor = datos["Vendedores"].AsArray().FirstOrDefault(v =>
        string.Equals((string)v["Email"], email, StringComparison.OrdinalIgnoreCase) && (string)v["Password"] == password);
    return vendedor == null ? Results.NotFound() : Json(vendedor);
});

// Configuration: administration e-mails and phone, with the current catalogue version.
app.MapGet("/api/SyncItems/GetConfiguracion", () =>
{
    var configuracion = datos["Configuracion"].DeepClone();
    configuracion["VersionProductos"] = (string)datos["VersionProductos"];
    return Json(configuracion);
});

// Catalogue, payment methods and clients, each only when the version the app holds differs from
// the data's; zones and brands always.
app.MapGet("/api/SyncItems/GetItems3/{versionProductos}/{versionFormasPago}/{versionClientes}/{idVendedor:long}",
    (HttpRequest request, string versionProductos, string versionFormasPago, string versionClientes, long idVendedor) =>
{
    var mismaProductos = versionProductos == (string)datos["VersionProductos"];
    var mismaFormasCobros = versionFormasPago == (string)datos["VersionFormasCobros"];
    var mismaClientes = versionClientes == (string)datos["VersionClientes"];
    return Json(new JsonObject
    {
        ["VersionProducto"] = (string)datos["VersionProductos"],
        ["EsMismaVersion"] = mismaProductos,
        ["GrupoProductos"] = mismaProductos ? null : GrupoProductos(request),
        ["VersionFormaCobros"] = (string)datos["VersionFormasCobros"],
        ["EsMismaVersionFormaCobros"] = mismaFormasCobros,
        ["FormasCobros"] = mismaFormasCobros ? null : FormasCobros(),
        ["VersionCliente"] = (string)datos["VersionClientes"],
        ["EsMismaVersionCliente"] = mismaClientes,
        ["Clientes"] = mismaClientes ? null : datos["Clientes"].DeepClone(),
        ["Zonas"] = datos["Zonas"].DeepClone(),
        ["Marcas"] = datos["Marcas"].DeepClone()
    });
});

// Upload of clients, orders and collections (multipart/form-data, one part named "values"):
// each is answered with its server id and Response 1. A client received replaces the one with its
// id, or joins the clients as a new one, and the clients' version changes, so later downloads bring
// it; a client with no RIF is answered Response 0 and not kept.
app.MapPost("/api/SyncItems/PostSync", async (HttpRequest request) =>
{
    if (!request.HasFormContentType)
    {
        return Results.BadRequest();
    }
    var formulario = await request.ReadFormAsync();
    if (JsonNode.Parse(formulario["values"].ToString(), opcionesNodo) is not JsonObject sync)
    {
        return Results.BadRequest();
    }
    var clientes = Lista(sync, "Clientes");
    var pedidos = Lista(sync, "Pedidos");
    var cobros = Lista(sync, "Cobros");
    lock (datos)
    {
        foreach (var item in clientes)
        {
            if (string.IsNullOrEmpty((string)item["Cliente"]["Rif"]))
            {
                item["Response"] = 0;
                continue;
            }
            // A client the server already knows keeps its id; a new one gets the next id.
            var id = (long?)item["IdClienteServidor"] ?? 0;
            if (id == 0)
            {
                id = ++ultimoIdCliente;
            }
            item["Cliente"]["Id"] = id;
            item["IdClienteServidor"] = id;
            item["Response"] = 1;
            var lista = datos["Clientes"].AsArray();
            lista.Remove(lista.FirstOrDefault(c => (long)c["Id"] == id));
            // Kept with the status that Response 1 gives it on the phone (3), not the phone's pending one.
            var cliente = item["Cliente"].DeepClone();
            cliente["IdClienteServidor"] = id;
            cliente["Status"] = 3;
            lista.Add(cliente);
            datos["VersionClientes"] = DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }
        foreach (var item in pedidos)
        {
            item["IdPedidoServidor"] = ++ultimoIdPedido;
            item["Response"] = 1;
        }
        foreach (var item in cobros)
        {
            // The app sends 0 here and looks the collection up by this Id in the answer.
            item["Id"] = item["Cobro"]["Id"].DeepClone();
            item["Response"] = 1;
        }
    }
    app.Logger.LogInformation("PostSync: {Clientes} clientes, {Pedidos} pedidos, {Cobros} cobros recibidos",
        clientes.Count, pedidos.Count, cobros.Count);
    return Json(sync);
});

// Product images, only those the catalogue names (PNG files in imagenes/).
app.MapGet("/imagenes/{nombre}", (string nombre) => imagenes.Contains(nombre)
    ? Results.File(Path.Combine(carpeta, "imagenes", nombre), "image/png")
    : Results.NotFound());

app.Run();

// The product groups, with each image's product id and its absolute URL on this server.
JsonNode GrupoProductos(HttpRequest request)
{
    var grupos = datos["GrupoProductos"].DeepClone();
    foreach (var producto in grupos.AsArray().SelectMany(g => g["Productos"].AsArray()))
    {
        foreach (var imagen in producto["ImagenProductos"].AsArray())
        {
            imagen["IdProducto"] = (int)producto["Id"];
            imagen["AbsoluteUrlImagen"] = $"{request.Scheme}://{request.Host}{request.PathBase}/imagenes/{Uri.EscapeDataString((string)imagen["UrlImagen"])}";
        }
    }
    return grupos;
}

// The payment methods, each with the name and symbol of its currency.
JsonNode FormasCobros()
{
    var formas = datos["FormasCobros"].DeepClone();
    foreach (var forma in formas.AsArray())
    {
        var moneda = datos["Monedas"].AsArray().First(m => (int)m["IdMoneda"] == (int)forma["IdMoneda"]);
        forma["NombreMoneda"] = (string)moneda["NombreMoneda"];
        forma["SimboloMoneda"] = (string)moneda["SimboloMoneda"];
    }
    return formas;
}

// One of the three upload lists, an empty one put in its place when the app sent none.
JsonArray Lista(JsonObject sync, string nombre)
{
    if (sync[nombre] is not JsonArray lista)
    {
        sync[nombre] = lista = new JsonArray();
    }
    return lista;
}

static IResult Json(JsonNode nodo) => Results.Text(nodo.ToJsonString(), "application/json; charset=utf-8");
