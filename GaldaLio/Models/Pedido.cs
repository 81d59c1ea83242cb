using SQLite;
using System;
using GaldaLio.Interfaces;

namespace GaldaLio.Models
{
    /// <summary>
    /// Header of a confirmed order. Its lines live in PedidoDetalle and link back through IdPedido.
    /// </summary>
    public class Pedido:IPedido
    {
        [PrimaryKey, AutoIncrement]
        public long IdPedido { get; set; }
        //El Id de Pedido del servidor es enviado una vez sincronizado
        public long IdPedidoServidor { get; set; }

        //Id del Pedido en un Sistema Terceros, ej: SAP
        public string IdPedidoTercero { get; set; }

        //Id del cliente proveniente del servidor
        public long IdCliente { get; set; }

        //El Id del Cliente del servidor es enviado una vez sincronizado
        public long IdClienteServidor { get; set; }


        //El rif puede ser diferente al Rif del servidor. ej: Rif Temporal
        public string Rif { get; set; }

        public string RazonSocial { get; set; }

        public string Direccion { get; set; }

        public string Email { get; set; }

        public string Telefono { get; set; }

        public int Correlativo { get; set; }

        /// <summary>
        /// Campo calculado. Nro Vendedor + "-" + Correlativo del pedido;
        /// </summary>
        public string CodigoPedido { get { return NroVendedor + "-" + Correlativo; } private set { } }


        public DateTime FechaPedido { get; set; }

        public long IdVendedor { get; set; }
        public string NombreVendedor { get; set; }
        public string NroVendedor { get; set; }

        /// <summary>
        /// Exento plus the three taxable bases and their IVA amounts should add up to
        /// TotalSolicitado. The index matches PedidoDetalle.TipoIva.
        /// </summary>
        public decimal Exento { get; set; }
        public decimal BaseImponible1 { get; set; }
        public decimal BaseImponible2 { get; set; }
        public decimal BaseImponible3 { get; set; }
        public decimal ValorIva1 { get; set; }
        public decimal ValorIva2 { get; set; }
        public decimal ValorIva3 { get; set; }

        /// <summary>
        /// Total solicitado al momento de crear el pedido
        /// </summary>
        public decimal TotalSolicitado { get; set; }
        /// <summary>
        /// Total Confirmado en la aprovación del pedido en el servidor, si el admin hace modificaciones sobre el pedido
        /// </summary>
        public decimal TotalConfirmado { get; set; }

        /// <summary>
        /// Cantidad de Líneas de Registros que tiene el pedido
        /// Cantidad de Líneas = Cantidad de Registros en la tabla PedidoDetalle
        /// </summary>
        public int CantidadRegistros { get; set; }
        /// <summary>
        /// Contará las cantidades totales de todos los productos incluidos en el pedido.
        /// Ej: 1 línea con un (1) producto, 1 línea con dos unds= PedidoDetalle.CantidadRegistros = 2;
        /// PedidoDetalle.CantidadProductos= 3
        /// </summary>
        public decimal CantidadProductos { get; set; }

        /// <summary>
        /// Sincronizado together with IdPedidoServidor shows whether the server has accepted the
        /// order.
        /// </summary>
        public bool Sincronizado { get; set; }
        public DateTime FechaSincronizado { get; set; }
        public int Origen { get; set; }

        /// <summary>
        /// Id que el dispositivo móvil le asigna a los pedidos.
        /// </summary>
        public string IdInterno { get; set; }
    }
}
