/*
 * SQLite row type with the same columns as CobroDetalleActual, but with a generated key.
 */
using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    public class TempCobroDetalle : ICobroDetalle
    {
        /// <summary>
        /// Unlike CobroDetalleActual, this key is AutoIncrement: rows can be inserted with Id 0 and
        /// receive increasing keys, with no risk of a duplicate from the caller.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// A plain long with no declared link; SQLite-net does not check that the parent row
        /// exists, so deleting a parent leaves these lines in place.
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
