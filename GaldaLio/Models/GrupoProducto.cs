/*
 * Product-group row whose IdGrupo key is supplied, not generated; CleanTableProducts empties it
 * together with Producto.
 */
using SQLite;

namespace GaldaLio.Models
{
    public class GrupoProducto
    {
        [PrimaryKey]
        public long IdGrupo { get; set; }

        public string Descripcion { get; set; }

        public int Orden { get; set; }

        //Para Multiempresa
        public int IdEmpresa { get; set; }
    }
}
