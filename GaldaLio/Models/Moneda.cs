/*
 * Currency row of symbol, id and name with no primary key declared.
 */
namespace GaldaLio.Models
{
    public class Moneda
    {
       
        public string SimboloMoneda { get; set; }
        public int IdMoneda { get; set; }
        public string NombreMoneda { get; set; }
    }
}
