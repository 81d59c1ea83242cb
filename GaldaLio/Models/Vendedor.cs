/*
 * Vendedor and Zona are plain classes with no SQLite attributes. StaticVendor keeps one Vendedor
 * in memory. DatabaseContext creates a Zona table, which has no declared primary key.
 */
using SQLite;

namespace GaldaLio.Models
{
    public class Vendedor
    {
        public long Id { get; set; }
        public string Codigo { get; set; }

        public string Nombre { get; set; }

        public string Telefono { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public bool Activo { get; set; }
    }

    public class Zona
    {
        /// <summary>
        /// Zona uses a string Id, unlike the numeric ids of the other models.
        /// </summary>
        public string Id { get; set; }
        public string Descripcion { get; set; }
        public bool Activo { get; set; }
        public string IdPais { get; set; }
    }
}
