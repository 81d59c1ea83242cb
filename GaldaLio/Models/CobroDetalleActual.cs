/*
 * SQLite row with the payment-line columns of CobroDetalle plus copies of the client's Rif,
 * address, email and phone. Its key, unlike in CobroDetalle, is not generated, so each row must
 * carry an Id chosen by the caller.
 */
using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    public class CobroDetalleActual : ICobroDetalle
    {
        /// <summary>
        /// With no AutoIncrement, an unset Id is saved as 0, and inserting a second row with an Id
        /// already present fails on the primary-key constraint.
        /// </summary>
        [PrimaryKey]
        public long Id { get; set; }
        /// <summary>
        /// A plain long with no link declared; SQLite-net does not check that a matching Cobro row
        /// exists.
        /// </summary>
        public long IdCobro { get; set; }
        public int IdFormaPago { get; set; }
        public string DescripcionFormaPago { get; set; }
        public string SimboloFormaPago { get; set; }
        public int TipoMonedaFormaPago { get; set; }
        public DateTime FechaPago { get; set; }
        public DateTime FechaRegistro { get; set; }
        public string DescripcionAdicional { get; set; }
        public string ValorDescripcionAdicional { get; set; }
        public decimal Monto { get; set; }
        public string NroFactura { get; set; }
        public string DescripcionAdicional2 { get; set; }
        public string DescripcionAdicional3 { get; set; }
        public string DescripcionAdicional4 { get; set; }
        public long IdCliente { get; set; }
        public string IdClienteServidor { get; set; }
        public string Rif { get; set; }
        public string RazonSocial { get; set; }
        public string Direccion { get; set; }
        public string Email { get; set; }
        public string Telefono { get; set; }
        public string IdInterno { get; set; }
        public long IdCobroServidor { get; set; }
        public string ValorDescripcionAdicional2 { get; set; }
        public string ValorDescripcionAdicional3 { get; set; }
        public string ValorDescripcionAdicional4 { get; set; }
        public string Referencia { get; set; }
        public decimal SaldoPendiente { get; set; }
    }
}
