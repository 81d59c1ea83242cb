/*
 * Groups plain transfer classes: login credentials, a dashboard summary of counts and recent
 * orders and payments, and a sync group carrying an array of products, each with its images. None
 * has behavior; all values are plain auto-properties.
 */
using System.Collections.Generic;

namespace GaldaLio.ModelsRequest
{
   public  class LoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class PrincipalResponse
    {
        public int CantidadClientes { get; set; }
        public int CantidadClientesPorSincronizar { get; set; }
        public int CantidadPedidos { get; set; }
        public int CantidadPedidosPorSincronizar { get; set; }
        public int CantidadCobros { get; set; }
        public int CantidadCobrosPorSincronizar { get; set; }
        public int CantidadProductos { get; set; }
        /// <summary>
        /// ObservableCollection raises change notifications for bound views, while Ultimos10Cobros
        /// is a plain ICollection; neither list is capped at ten by this class.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<GaldaLio.Models.Pedido> Ultimos10Pedidos { get; set; }
        public System.Collections.Generic.ICollection<GaldaLio.Models.Cobro> Ultimos10Cobros { get; set; }
    }

    public class SyncModel
    {
        public int Id{ get; set; }
        public string Description { get; set; }
        public int Orden { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Resolves to the Producto declared in this namespace, not any type in GaldaLio.Models;
        /// left null unless assigned.
        /// </summary>
        public Producto[] Productos { get; set; }
    }

    public class Producto
    {
        public int Id { get; set; }
        public int IdGrupo { get; set; }
        public string CodigoBarra { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionLarga { get; set; }
        public decimal Precio1 { get; set; }
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal CantidadXEmpaque { get; set; }
        public string SimboloUnidad { get; set; }
        public int IdUnidad { get; set; }
        public string SimboloEmpaque { get; set; }
        public int IdEmpaque { get; set; }
        /// <summary>
        /// Second set of three prices kept parallel to Precio1 to Precio3.
        /// </summary>
        public decimal PrecioD1 { get; set; }
        public decimal PrecioD2 { get; set; }
        public decimal PrecioD3 { get; set; }
        public int TipoIva { get; set; }
        public bool VisibleFV { get; set; }
        public int IdEmpresa { get; set; }
        public int IdMarca { get; set; }
        public Imagenproducto[] ImagenProductos { get; set; }
    }

    public class Imagenproducto
    {
        public int Id { get; set; }

        public int IdProducto { get; set; }

        public string UrlImagen { get; set; }

        /// <summary>
        /// Stored apart from UrlImagen; nothing here derives one from the other.
        /// </summary>
        public string AbsoluteUrlImagen { get; set; }

        public int Orden { get; set; }
    }
}
