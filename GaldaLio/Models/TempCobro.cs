/*
 * Reduced header row with only the dates, vendor and two totals. Its Id is auto-numbered on
 * insert, and there are no sync or server-id columns.
 */
using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    public class TempCobro : ICobro
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public DateTime FechaApertura { get; set; }
        public DateTime FechaCierre { get; set; }
        public long IdVendedor { get; set; }
        public string NombreVendedor { get; set; }
        public string CodigoVendedor { get; set; }

        public decimal MontoBs { get; set; }
        public decimal MontoDL { get; set; }
    }
}
