/*
 * SQLite row for a Cobro header, holding an auto-numbered local Id, the server's IdServidor, the
 * vendor, the opening and closing dates, the totals and the sync state. There are four extra
 * numbered amounts, each with a matching description column and currency id column.
 */
using System;
using GaldaLio.Interfaces;
using SQLite;

namespace GaldaLio.Models
{
    public class Cobro:ICobro
    {
        /// <summary>
        /// Assigned by SQLite on insert, so a new object keeps 0 until InsertAsync writes the
        /// generated key back.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string Codigo { get; set; }
        //Id del cobro en el sistema principal
        public long IdServidor { get; set; }
        public bool Borrado { get; set; }
        public DateTime FechaApertura { get; set; }
        public DateTime FechaCierre { get; set; }
        public long IdVendedor { get; set; }
        public string NombreVendedor { get; set; }
        public string CodigoVendedor { get; set; }

        /// <summary>
        /// SQLite-net stores decimal properties in floating-point columns, so values read back may
        /// differ in their last digits.
        /// </summary>
        public decimal MontoBs { get; set; }
        public decimal MontoDL { get; set; }

        public decimal Monto1 { get; set; }
        public decimal Monto2 { get; set; }
        public decimal Monto3 { get; set; }
        public decimal Monto4 { get; set; }
        //Descripcion de montos adicionales
        public string DescripcionMonto1 { get; set; }
        public string DescripcionMonto2 { get; set; }
        public string DescripcionMonto3 { get; set; }
        public string DescripcionMonto4 { get; set; }
        //Id de la Moneda para el conversor en el sistema principal
        public int IdMoneda1 { get; set; }
        public int IdMoneda2 { get; set; }
        public int IdMoneda3 { get; set; }
        public int IdMoneda4 { get; set; }

        /// <summary>
        /// Plain columns with no default; a new object has false and DateTime.MinValue until a
        /// caller sets them.
        /// </summary>
        public bool Sincronizado { get; set; }
        public DateTime FechaSincronizado { get; set; }

        public int Origen { get; set; }
    }
}
