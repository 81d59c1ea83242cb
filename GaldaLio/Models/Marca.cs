/*
 * Table row whose Id has no PrimaryKey attribute, so the table gets no key.
 */
using SQLite;

namespace GaldaLio.Models
{
    public class Marca
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
    }
}
