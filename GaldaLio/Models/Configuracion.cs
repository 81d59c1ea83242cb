using System;
using SQLite;

namespace GaldaLio.Models
{
    /// <summary>
    /// Holds a single row of app settings, inserted with defaults at startup. Readers take that
    /// first row.
    /// </summary>
    public class Configuracion
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Fecha de la última actualización (También es Fecha)
        /// </summary>
        public DateTime UltimaActualizacion { get; set; }


        /// <summary>
        /// Compared with the server version on sync. The empty default forces the first download.
        /// </summary>
        public string VersionProductos { get; set; }

        public string VersionFormaPago { get; set; }

        public string VersionConfiguracion { get; set; }

        public string VersionCobros { get; set; }

        public string VersionPedidos { get; set; }

        public string VersionClientes { get; set; }
        /// <summary>
        /// Correlativo de Pedido: Registra el consecutivo correspondiente de acuerdo al ultimo pedido registrado.
        /// </summary>
        public int CorrelativoPedido { get; set; }
        /// <summary>
        /// The collection counterpart of CorrelativoPedido. Nothing seeds it, so it also starts at
        /// 0.
        /// </summary>
        public int CorrelativoCobro { get; set; }

        /// <summary>
        /// Prefijo del teléfono:
        /// Ejemplo: 0412
        /// </summary>
        public string CodigoTelefono { get; set; }

        /// <summary>
        /// Corresponde al teléfono de administración, en caso de algún inconveniente con el envío o procesamiento del pedido.
        /// Ejemplo: 0412-000000
        /// </summary>
        public string TelefonoAdministrativo { get; set; }

        /// <summary>
        /// Listado de correos que se verificarán para procesamiento, los correos estarán divididos por comas.
        /// Ejemplo: ventas@empresa.example,gerencia@empresa.example,jefe.ventas@empresa.example,info@empresa.example
        /// </summary>
        public string CorreosAdministrativos { get; set; }

        /// <summary>
        /// Tipo de calculo del IVA:
        ///  0. Si el producto no lleva Tipo de Iva, heredará el Iva de acuerdo al tipo registrado en este campo. Se usará un Iva General.
        ///  1.Si el producto no lleva Tipo de Iva, heredará el Iva por bloque, dividido en IVA1 = General, IVA2 = Lujo/Licores, IVA3 =  Reducido/Medicina
        ///  2. Se usará el Tipo de Iva que venga en el producto.
        /// </summary>
        public int TipoCalculoIva { get; set; }
        public bool Loggeado { get; set; }
        public string NroVendedor { get; set; }
        public long IdVendedor { get; set; }
        public string NombreVendedor { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Kept in plain text in the local database.
        /// </summary>
        public string Password { get; set; }
    }
}
