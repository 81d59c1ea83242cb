/*
 * Payment-form row keyed by an Id the caller assigns, since there is no AutoIncrement. It carries
 * its currency's symbol, id and name and up to four extra description labels.
 */
using SQLite;

namespace GaldaLio.Models
{
    public class FormaCobro
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Descripcion { get; set; }

        public string DescripcionAdicional { get; set; }

        public string SimboloMoneda { get; set; }
        public int IdMoneda { get; set; }
        public string NombreMoneda { get; set; }

        public string DescripcionAdicional2 { get; set; }
        public string DescripcionAdicional3 { get; set; }
        public string DescripcionAdicional4 { get; set; }
    }
}
