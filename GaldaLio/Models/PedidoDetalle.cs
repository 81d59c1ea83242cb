/*
 * SQLite row for one line of a Pedido, linked to it by local IdPedido and by IdPedidoServidor. It
 * holds the product, requested and confirmed quantities and totals, the unit price, the tax type
 * and value, and the sync fields.
 */
using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    public class PedidoDetalle:IPedidoDetalle
    {
        /// <summary>
        /// Auto-numbered on insert; it stays 0 on a new line until InsertAsync assigns it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long IdPedidoDetalle { get; set; }

        public long IdPedido { get; set; }
        public long IdPedidoServidor { get; set; }
        public long IdGrupo { get; set; }

        public long IdProducto { get; set; }
        public string CodigoProducto { get; set; }

        public string DescripcionProducto { get; set; }

        public string Presentacion { get; set; }

        public decimal CantidadSolicitada { get; set; }

        public decimal PrecioUnitario { get; set; }

        public decimal BaseImponible { get; set; }

        public int TipoIva { get; set; }
        public decimal ValorIva { get; set; }

        public decimal PrecioTotalSolicitado { get; set; }

        public decimal CantidadConfirmada { get; set; }

        public decimal PrecioTotalConfirmado { get; set; }

        public int StatusSync { get; set; }
        //Multiempresa
        public int IdEmpresa { get; set; }
        public DateTime FechaSync { get; set; }
    }
}
