/*
 * Shows the product catalogue one group at a time, or as search results, sorted by one of four
 * orders picked through OrdenProductos. After each listing, ValidarImagenes walks the shown
 * products and fills each image from disk or by download, persisting a flag so the work is not
 * repeated. GrupoActivo, OrdenProductos and Products are shared by the commands. The order
 * commands reload GrupoActivo, so a reorder after a search shows the active group again instead of
 * the search results. The page's disappearance sets EsDetener, which stops the image loop and
 * catalogue syncs until LoadItemsCommand runs again.
 */
using Acr.UserDialogs;
using RalriTix.Interfaces;
using RalriTix.Services;
using BraneVel.Interfases;
using GaldaLio.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RalriTix.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class ProductsViewModel : BaseViewModel
    {
        ObservableCollection<Producto> products;
        ObservableCollection<GrupoProducto> grupos;
        string nombreGrupo;
        int ordenProductos;
        string tituloOrdenProductos;
        IProductoRepositories _productoRepositories;
        ISyncRepositories _syncRepositories;
        public ObservableCollection<Producto> Products { get => products; set { products = value; OnPropertyChanged(nameof(Products)); } }
        public ObservableCollection<GrupoProducto> Grupos { get => grupos; set { grupos = value; OnPropertyChanged(nameof(Grupos)); } }
        /// <summary>
        /// A new command object is built on every read of this property, unlike the cached commands
        /// further down.
        /// </summary>
        public Command LoadItemsCommand => new (async (object e) => { await ExecuteLoadItemsCommand(); });
        public Command BuscarCommand { get; set; }
        public Command AddProductQuantityCommand { get; set; }
        public Command OrderDescDesc { get; set; }
        public Command OrderDescAsc { get; set; }
        public Command OrderCodigoDesc { get; set; }
        public Command OrderCodigoAsc { get; set; }
        /// <summary>
        /// Null until a group is tapped. ObtenerProductos then falls back to the first cached
        /// group.
        /// </summary>
        private GrupoProducto GrupoActivo { get; set; }
        public ICommand SelectGroupCommand =>
            new Command(async (object e) => {
                var item = e as GrupoProducto;
                GrupoActivo = item;
                await ExecuteSelectGroupCommand(item);
            });
        public string NombreGrupo { get => nombreGrupo; set { nombreGrupo = value; OnPropertyChanged(nameof(NombreGrupo)); } }
        /// <summary>
        /// Values 0 to 3 set a matching title. Any other value keeps the old title, and
        /// OrdernarProductos then returns an empty list.
        /// </summary>
        public int OrdenProductos 
        { 
            get => ordenProductos; 
            set 
            { 
                ordenProductos = value;
                switch (value)
                {
                    case 0:
                        TituloOrdenProductos = "Descripcion desc";
                        break;
                    case 1:
                        TituloOrdenProductos = "Descripcion Asc";
                        break;
                    case 2:
                        TituloOrdenProductos = "Codigo desc";
                        break;
                    case 3:
                        TituloOrdenProductos = "Codigo asc";
                        break;
                    default:
                        break;
                }
                OnPropertyChanged(nameof(OrdenProductos));
            } 
        }
        public string TituloOrdenProductos 
        { 
            get => tituloOrdenProductos; 
            set { tituloOrdenProductos = value; OnPropertyChanged(nameof(TituloOrdenProductos)); } 
        }

       /// <summary>
       /// Only forwards the group; GrupoActivo has already been set by the command's lambda before
       /// this runs.
       /// </summary>
       async Task ExecuteSelectGroupCommand(GrupoProducto item)
        {
            await ObtenerProductos(item);
        }

        /// <summary>
        /// Set when the page disappears, so image checks and catalogue syncs stop until the page
        /// loads its items again.
        /// </summary>
        bool EsDetener = false;
        decimal progresoImagen = default;

        public ProductsViewModel(IProductoRepositories productoRepositories,
                                 ISyncRepositories syncRepositories)
        {
            try
            {
                _productoRepositories = productoRepositories;
                _syncRepositories = syncRepositories;
                AddProductQuantityCommand = new Command(async () => await ExecuteAddProductQuantityCommand());

                BuscarCommand = new Command<string>(async (string cadena) => await ExecuteBuscarCommand(cadena));

                // Set through the property so the title also starts as the description-descending
                // label.
                OrdenProductos = 0;
                OrderDescAsc = new Command(async () => await  ExecuteOrderDescAsc());
                OrderDescDesc = new Command(async () => await ExecuteOrderDescDesc());
                OrderCodigoAsc = new Command(async () => await  ExecuteOrderCodigoAsc());
                OrderCodigoDesc = new Command(async () => await ExecuteOrderCodigoDesc());
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Each order command only stores the sort code, then reloads the active group so the new
        /// order is applied.
        /// </summary>
        async Task ExecuteOrderCodigoDesc()
        {
            OrdenProductos = 2;
            await ObtenerProductos(GrupoActivo);
        }

        async Task ExecuteOrderCodigoAsc()
        {
            OrdenProductos = 3;
            await ObtenerProductos(GrupoActivo);
        }

        async Task ExecuteOrderDescDesc()
        {
            OrdenProductos = 0;
            await ObtenerProductos(GrupoActivo);
        }

        async Task ExecuteOrderDescAsc()
        {
            OrdenProductos = 1;
            await ObtenerProductos(GrupoActivo);
        }

        /// <summary>
        /// Each space-separated word is matched on its own against description or barcode, ignoring
        /// case. A product is listed once however many words it matches; a blank search is one
        /// empty word, which lists every product.
        /// </summary>
        async Task ExecuteBuscarCommand(string cadena)
        {
            try
            {
                var productos = await _productoRepositories.ObtenerProductosMemoria();
                // Example: "  leche  pan" gives the words "leche" and "pan". Null or blank input
                // gives one empty word, and every string contains the empty string.
                string[] cadenaseparada = (cadena ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).DefaultIfEmpty("").ToArray();
                List<Producto> listadoproductosbuscados = new List<Producto>();
                foreach (string item in cadenaseparada)
                {
                    // Both sides are lower-cased, so "LECHE" matches "leche". Each word appends
                    // its own matches, so one product can be added several times before Distinct.
                    listadoproductosbuscados.AddRange(productos.Where(x => x.Descripcion.ToLower().Contains(item.ToLower()) || x.CodigoBarra.ToLower().Contains(item.ToLower())).ToList());
                }
                // Sorting happens after duplicates are removed, so the chosen order applies to the
                // final list.
                Products = new ObservableCollection<Producto>(OrdernarProductos(listadoproductosbuscados.Distinct().ToList()));
                NombreGrupo = "Resultado de busqueda";
                // Busy is cleared before images are checked, so the list is usable while images
                // load.
                IsBusy = false;
                await ValidarImagenes();
            }
            catch (Exception)
            {
                
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns the list sorted by OrdenProductos: 0 and 1 sort by description, 2 and 3 by
        /// barcode, descending and ascending in that order.
        /// </summary>
        IEnumerable<Producto> OrdernarProductos(List<Producto> listadoproductosbuscados)
        {
            switch (OrdenProductos)
            {
                case 0:
                    return listadoproductosbuscados.OrderByDescending(x => x.Descripcion);
                case 1:
                    return listadoproductosbuscados.OrderBy(x => x.Descripcion);
                case 2:
                    return listadoproductosbuscados.OrderByDescending(x => x.CodigoBarra);
                case 3:
                    return listadoproductosbuscados.OrderBy(x => x.CodigoBarra);
                default:
                    break;                   
            }
            return new List<Producto>();
        }

        async Task ExecuteAddProductQuantityCommand()
        {
            // The answer of the confirm dialog is not used.
            await UserDialogs.Instance.ConfirmAsync("Would you like to confirm selection?", "Confirm Selection", "Yes", "No");
        }

        async Task ExecuteLoadItemsCommand()
        {
            // A load that starts while another is busy does nothing. A real load also clears
            // EsDetener, re-enabling image checks and syncs after the page came back.
            if (!IsBusy)
            {
                EsDetener = false;
                await ObtenerProductos();
            }
        }
        /// <summary>
        /// Shows the products of the given group, or of the first group when none is given. With no
        /// cached groups it first syncs the catalogue, and that sync loads the products again
        /// itself when it brings something.
        /// </summary>
        async Task ObtenerProductos(GrupoProducto grupo = null)
        {
            try
            {
                IsBusy = true;

                var productos = await _productoRepositories.ObtenerProductosMemoria();
                var grupos = await _productoRepositories.ObtenerGruposMemoria();

                // Groups come from the repository's in-memory store. An empty store first triggers
                // a catalogue sync.
                if (grupos == null || grupos.Count ==0)
                {
                    UserDialogs.Instance.Toast("Se procedera a sincronizar los productos");
                    await SyncItems();
                }
                // The group list is filled only once; later loads keep the existing collection and
                // only change Products.
                if (Grupos == null || Grupos.Count == 0)
                {
                    Grupos = new ObservableCollection<GrupoProducto>(grupos);
                }
                // With no cached groups, First throws, and the empty catch leaves the previous
                // products shown.
                GrupoProducto gruposeleccionado = grupo != null ? grupo : grupos.First();
                NombreGrupo = gruposeleccionado.Descripcion;
                // Only products whose IdGrupo equals the chosen group's IdGrupo are listed.
                var listaproductos = productos.Where(x => x.IdGrupo == gruposeleccionado.IdGrupo).ToList();

                Products = new ObservableCollection<Producto>(OrdernarProductos(listaproductos));
                IsBusy = false;
                await ValidarImagenes();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Updates each shown product's image in list order and reports progress after each one. It
        /// stops at the next product once EsDetener is set.
        /// </summary>
        private async Task ValidarImagenes()
        {
            int i = 0;
            foreach (var item in Products)
            {
                if (EsDetener)
                {
                    break;
                }

                // A download happens only when the product is not flagged as updated, has no file
                // on disk, has internet access and has a non-blank RutaImagen. Every other case
                // reads whatever is on disk.
                var existeimagen = ImageService.ValidateExistFile(item.NombreImagen);
                // si es hay net y la imagen no esta actualizada en directorio se procede a descargar
                if (!item.EsImagenActualizada && !existeimagen && Connectivity.NetworkAccess == NetworkAccess.Internet && !string.IsNullOrWhiteSpace(item.RutaImagen))
                {
                    var isavailable = await DependencyService.Get<INetworkAvailable>().IsNetworkAvailable();
                    if (isavailable)
                    {
                        var isavailableimagen = await DependencyService.Get<INetworkAvailable>().IsNetworkAvailable();
                        if (isavailableimagen)
                        {
                            var downloadedimage = await ImageService.DownloadImage(item.RutaImagen);
                            ImageService.SaveToDisk(item.NombreImagen, downloadedimage);
                            item.Imagen = ImageService.GetFromDisk(item.NombreImagen);
                            item.EsImagenActualizada = true;
                            // Persisting the flag lets later loads skip the download for this
                            // product.
                            await _productoRepositories.ActualizarProducto(item);
                        }
                        else UserDialogs.Instance.Toast("Sin internet, sincronizacion detenida, verfique su conexion e intente nuevamente... ");
                    }
                }
                else
                {
                    // A file already on disk with the flag unset only gets the flag set and saved,
                    // without downloading again.
                    if (existeimagen && !item.EsImagenActualizada)
                    {
                        item.EsImagenActualizada = true;
                        await _productoRepositories.ActualizarProducto(item);
                    }
                    item.Imagen = ImageService.GetFromDisk(item.NombreImagen);
                }
                i += 1;
                // Fraction from 0 to 1. For example, the 3rd of 12 products gives 0.25.
                ProgresoImagen = decimal.Divide(i, Products.Count);
                // Raised after each product so the list rebinds and images appear as they are
                // filled in.
                OnPropertyChanged(nameof(Products));
            }
        }
        private Command pageDisappearingCommand;
        public ICommand PageDisappearingCommand => pageDisappearingCommand ?? (pageDisappearingCommand = new Command(async () => await PageDisappearing()));

        /// <summary>
        /// Only sets flags. A running image loop finishes its current product before it sees
        /// EsDetener.
        /// </summary>
        private async Task PageDisappearing()
        {
            IsBusy = false;
            EsDetener = true;
        }

        public decimal ProgresoImagen
        {
            get { return progresoImagen; }
            set 
            {
                progresoImagen = value;
                OnPropertyChanged(nameof(ProgresoImagen));
            }
        }
        private Command syncItemsCommand;

        public ICommand SyncItemsCommand => syncItemsCommand ?? (syncItemsCommand = new Command(async () => await SyncItems()));

        async Task SyncItems()
        {
            try
            {
                // Once the page has disappeared, a sync is refused until LoadItemsCommand clears
                // the flag.
                if (EsDetener)
                {
                    UserDialogs.Instance.Toast("Sincronizacion detenida...");
                    return;
                }
                IsBusy = true;
                bool sync=false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var isavailable = await DependencyService.Get<INetworkAvailable>().IsNetworkAvailable();
                    if (isavailable)
                    {
                        UserDialogs.Instance.Toast("Sincronizando...");
                        // sync stays false on every no-internet path, so only a successful
                        // download can trigger the reload below.
                        sync = await _syncRepositories.SyncGrupoProductos();
                        UserDialogs.Instance.Toast("Se finaliza la sincronizacion... se procede a descargar las imagenes, puede realizar pedidos mientras se descargan");
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Sin internet, sincronizacion detenida, verfique su conexion e intente nuevamente... ");
                    }
                }
                else
                {
                    UserDialogs.Instance.Toast("Sin internet, sincronizacion detenida, verfique su conexion e intente nuevamente... ");
                }
                // The product list reloads only when the download brought something, so a load with
                // no groups and nothing downloaded does not start another sync.
                if (sync)
                    await ObtenerProductos();

            }
            catch (Exception)
            {

                // The exception is rethrown to the caller; when the caller is ObtenerProductos,
                // its empty catch absorbs it.
                throw;
            }
            finally
            {
                // This also clears the busy flag that ObtenerProductos set before calling here.
                IsBusy = false;
            }
        }
    }
}
