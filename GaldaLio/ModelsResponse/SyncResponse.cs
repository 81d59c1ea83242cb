/*
 * Sync result in three parallel parts: products, payment forms and clients. Each part has a
 * version string, a same-version flag and its collection. Zonas and Marcas sit in a separate
 * region.
 */
using GaldaLio.ModelsRequest;
using System.Collections.Generic;
using GaldaLio.Models;

namespace GaldaLio.ModelsResponse
{
    public class SyncResponse
    {
        public string VersionProducto { get; set; }
        public bool EsMismaVersion { get; set; }
        /// <summary>
        /// Typed as SyncModel from ModelsRequest, not as the GrupoProducto table type, so its items
        /// must be converted before saving.
        /// </summary>
        public ICollection<SyncModel> GrupoProductos { get; set; }

        public string VersionFormaCobros { get; set; }
        public bool EsMismaVersionFormaCobros { get; set; }
        public ICollection<FormaCobro> FormasCobros { get; set; }

        public string VersionCliente { get; set; }
        public bool EsMismaVersionCliente { get; set; }
        public ICollection<Cliente> Clientes { get; set; }

        #region En Feature
        public ICollection<Zona> Zonas { get; set; }
        public ICollection<Marca> Marcas { get; set; }
        #endregion
    }
}
