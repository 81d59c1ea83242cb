/*
 * Declares a payment collection header and its detail lines, with ICobroDetalle rows pointing back
 * to a header through IdCobro. Each detail carries a payment form, an amount and four
 * description/value string pairs, and also copies client and invoice fields onto the row.
 */
using GaldaLio.Models;
using System;

namespace GaldaLio.Interfaces
{
    public interface ICobro
    {
        long Id { get; set; }
        DateTime FechaApertura { get; set; }
        DateTime FechaCierre { get; set; }
        long IdVendedor { get; set; }
        string NombreVendedor { get; set; }
        string CodigoVendedor { get; set; }
        /// <summary>
        /// Two totals kept side by side; no conversion between them is declared.
        /// </summary>
        decimal MontoBs { get; set; }
        decimal MontoDL { get; set; }
    }

    public interface ICobroDetalle
    {
        long Id { get; set; }
        long IdCobro { get; set; }
        int IdFormaPago { get; set; }
        string DescripcionFormaPago { get; set; }
        string DescripcionAdicional2 { get; set; }
        string DescripcionAdicional3 { get; set; }
        string DescripcionAdicional4 { get; set; }
        string SimboloFormaPago { get; set; }
        int TipoMonedaFormaPago { get; set; }
        DateTime FechaPago { get; set; }
        DateTime FechaRegistro { get; set; }
        string DescripcionAdicional { get; set; }
        string ValorDescripcionAdicional { get; set; }
        decimal Monto { get; set; }
        string NroFactura { get; set; }
        string RazonSocial { get; set; }
        long IdCliente { get; set; }
        /// <summary>
        /// Declared as string here, while ICliente declares IdClienteServidor as long, so values
        /// passed between the two need conversion.
        /// </summary>
        string IdClienteServidor { get; set; }
        long IdCobroServidor { get; set; }
        string IdInterno { get; set; }
        string ValorDescripcionAdicional2 { get; set; }
        string ValorDescripcionAdicional3 { get; set; }
        string ValorDescripcionAdicional4 { get; set; }
        string Referencia { get; set; }
        decimal SaldoPendiente { get; set; }

    }
}
