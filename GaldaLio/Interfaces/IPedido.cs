/*
 * Declares an order header and its lines, with IPedidoDetalle rows pointing to a header through
 * IdPedido. The header copies the client's Rif, name, address and contacts onto the order and
 * holds taxed bases and tax values in three numbered slots, plus requested and confirmed totals.
 */
using System;

namespace GaldaLio.Interfaces
{
    public interface IPedido
    {
        long IdPedido { get; set; }
        long IdCliente { get; set; }
        string Rif { get; set; }
        string RazonSocial { get; set; }
        string Direccion { get; set; }
        string Email { get; set; }
        string Telefono { get; set; }
        string IdInterno { get; set; }
        int Correlativo { get; set; }
        /// <summary>
        /// Getter only, so implementations must compute the code; it cannot be assigned through
        /// this interface.
        /// </summary>
        string CodigoPedido { get; }
        DateTime FechaPedido { get; set; }
        long IdVendedor { get; set; }
        string NombreVendedor { get; set; }
        string NroVendedor { get; set; }
        decimal Exento { get; set; }
        decimal BaseImponible1 { get; set; }
        decimal BaseImponible2 { get; set; }
        decimal BaseImponible3 { get; set; }
        decimal ValorIva1 { get; set; }
        decimal ValorIva2 { get; set; }
        decimal ValorIva3 { get; set; }
        decimal TotalSolicitado { get; set; }
        decimal TotalConfirmado { get; set; }
        int CantidadRegistros { get; set; }
        /// <summary>
        /// Decimal, unlike the int CantidadRegistros, so it can hold fractional quantities.
        /// </summary>
        decimal CantidadProductos { get; set; }
        long IdClienteServidor { get; set; }
    }

    public interface IPedidoDetalle
    {
        long IdPedidoDetalle { get; set; }
        long IdPedido { get; set; }
        long IdGrupo { get; set; }
        long IdProducto { get; set; }
        string CodigoProducto { get; set; }
        string DescripcionProducto { get; set; }
        string Presentacion { get; set; }
        decimal CantidadSolicitada { get; set; }
        decimal PrecioUnitario { get; set; }
        decimal BaseImponible { get; set; }
        int TipoIva { get; set; }
        decimal ValorIva { get; set; }
        decimal PrecioTotalSolicitado { get; set; }
        /// <summary>
        /// Confirmed quantity and total sit beside the requested ones, so both survive on the same
        /// line.
        /// </summary>
        decimal CantidadConfirmada { get; set; }
        decimal PrecioTotalConfirmado { get; set; }
        int StatusSync { get; set; }
        int IdEmpresa { get; set; }
        DateTime FechaSync { get; set; }
    }
}
