/*
 * Producto is a product row in a local SQLite table, keyed by IdProducto, which carries prices,
 * packaging and tax data. It also acts as a bindable item: its command prompts the user for a
 * quantity, builds a TempPedidoDetalle line priced from Precio1, saves it through DatabaseContext,
 * and reports the outcome with a toast.
 */
using Acr.UserDialogs;
using SQLite;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GaldaLio.Models
{
    public class Producto
    {
        [PrimaryKey]
        public long IdProducto { get; set; }
        public string IdProductoTercero { get; set; }
        public long IdGrupo { get; set; }
        public string CodigoBarra { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionLarga { get; set; }
        public string RutaImagen { get; set; }
        public string NombreImagen { get; set; }
        /// <summary>
        /// Marked Ignore so SQLite-net creates no column for it, so it is empty on rows read back
        /// and must be filled in memory.
        /// </summary>
        [Ignore]
        public ImageSource Imagen { get; set; }
        public decimal Precio1 { get; set; }
        public decimal PrecioD1 { get; set; }
        public decimal PrecioUnidad { get; set; }
        public decimal CantidadXEmpaque { get; set; }
        public string SimboloUnidad { get; set; }
        public string SimboloEmpaque { get; set; }
        public bool Disponible { get; set; }
        public int TipoIva { get; set; }
        public decimal ValorIva { get; set; }
        public int IdEmpresa { get; set; }
        public string DescripcionEmpresa { get; set; }
        public bool EsImagenActualizada { get; set; }
        public int IdMarca { get; set; }
        public string DescripcionMarca { get; set; }

        private DatabaseContext _context;
        public Producto()
        {
        }

        public Producto(DatabaseContext databaseContext)
        {
            _context = databaseContext;
        }

        /// <summary>
        /// Backing field for the command, created lazily on first read of
        /// AddProductQuantityCommand.
        /// </summary>
        private Command addProductQuantityCommand;

        public ICommand AddProductQuantityCommand
        {
            get
            {
                // The Command is built once and the same instance is returned on every later read.
                if (addProductQuantityCommand == null)
                    addProductQuantityCommand = new Command(AddProductQuantity);

                return addProductQuantityCommand;
            }
        }

        /// <summary>
        /// Runs as async void from the command, so the caller does not wait for the prompt or the
        /// save to finish.
        /// </summary>
        private async void AddProductQuantity()
        {
            var input = await UserDialogs.Instance.PromptAsync("Ingrese la cantidad a solicitar de " + this.Descripcion, "Ingrese cantidad",
                                                                    "Confirm", "Cancel", "", InputType.DecimalNumber);

            if (input.Ok)
            {
                decimal cantidad = 1;
                if (!string.IsNullOrWhiteSpace(input.Text))
                {
                    bool _respuesta = decimal.TryParse(input.Text, out cantidad);
                    if (!_respuesta)
                        cantidad = 1;
                }

                // Each confirmed prompt opens its own connection to MitarixFVDB.db3 under
                // LocalApplicationData. The true argument makes SQLite-net store DateTime values
                // as ticks.
                DatabaseContext databaseContext = new DatabaseContext(new SQLiteAsyncConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MitarixFVDB.db3"), true));

                // Line total is Precio1 times quantity, e.g. 12.50 × 3 = 37.50. Presentacion joins
                // the pack size and unit, e.g. 12 and "kg" give "1x12kg"; a value stored as 12.00
                // gives "1x12.00kg", and the decimal separator follows the current culture.
                int respuesta = await databaseContext.SaveItemAsync<TempPedidoDetalle>(new TempPedidoDetalle
                {
                    CodigoProducto = this.CodigoBarra,
                    IdProducto = this.IdProducto,
                    DescripcionProducto = this.Descripcion,
                    CantidadSolicitada = cantidad,
                    IdGrupo = this.IdGrupo,
                    BaseImponible = this.Precio1,
                    IdEmpresa = this.IdEmpresa,
                    PrecioTotalSolicitado = this.Precio1 * cantidad,
                    PrecioUnitario = this.Precio1,
                    TipoIva = this.TipoIva,
                    ValorIva = this.ValorIva,
                    Presentacion = "1x" + this.CantidadXEmpaque.ToString() + this.SimboloUnidad
                }, true);

                // A result of 0 is treated as a failed save; any other value counts as success.
                if (respuesta == 0)
                    UserDialogs.Instance.Toast("No se puedo guardar el producto");
                else
                    UserDialogs.Instance.Toast("Se guardo el producto en el pedido");
            }
        }
    }
}
