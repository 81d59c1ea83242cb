/*
 * Line row with the same fields as PedidoDetalle except IdPedidoServidor, so IdPedido is its only
 * order link. IdPedidoDetalle is auto-numbered on insert, while the TempPedido key is set by the
 * caller.
 */
using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    public class TempPedidoDetalle : IPedidoDetalle
    {
        [PrimaryKey, AutoIncrement]
        public long IdPedidoDetalle { get; set; }

        public long IdPedido { get; set; }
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
