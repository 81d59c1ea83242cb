/*
 * SQLite row for one payment line of a Cobro, linked to it by both local IdCobro and
 * IdCobroServidor. The client is linked by local IdCliente and a string IdClienteServidor. The row
 * records the payment form, amount, invoice, reference, pending balance and four label/value
 * pairs.
 */
using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    public class CobroDetalle:ICobroDetalle
    {
        /// <summary>
        /// Auto-numbered on insert, so callers save new lines with Id 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public long IdCliente { get; set; }
        /// <summary>
        /// Stored as a string here, while Cliente keeps a column of the same name as long, so
        /// matching the two needs a conversion.
        /// </summary>
        public string IdClienteServidor { get; set; }
        public long IdCobro { get; set; }
        public long IdCobroServidor { get; set; }
        public int IdFormaPago { get; set; }
        public string DescripcionFormaPago { get; set; }
        public string SimboloFormaPago { get; set; }
        public int TipoMonedaFormaPago { get; set; }
        public DateTime FechaPago { get; set; }
        public DateTime FechaRegistro { get; set; }
        public decimal Monto { get; set; }
        public string NroFactura { get; set; }
        public string RazonSocial { get; set; }
        public string IdInterno { get; set; }
        public string DescripcionAdicional { get; set; }
        public string ValorDescripcionAdicional { get; set; }
        public string DescripcionAdicional2 { get; set; }
        public string ValorDescripcionAdicional2 { get; set; }
        public string DescripcionAdicional3 { get; set; }
        public string ValorDescripcionAdicional3 { get; set; }
        public string DescripcionAdicional4 { get; set; }
        public string ValorDescripcionAdicional4 { get; set; }
        public string Referencia { get; set; }
        public decimal SaldoPendiente { get; set; }
    }
}
