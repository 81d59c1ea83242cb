/*
 * Settings object with the tax calculation type, three tax rates, an image-server path,
 * per-company flags and version strings. Its names differ from Configuracion, for example
 * EmailsAdministracion versus CorreosAdministrativos, so copying between them has to map each
 * field by hand.
 */
namespace GaldaLio.ModelsResponse
{
    public class ConfiguracionResponse
    {
        public long Id { get; set; }
        public int TipoCalculoIva { get; set; }

        public string RutaServidorImagenes { get; set; }
        
        public bool ClientesPorEmpresa { get; set; }

        public bool PedidosPorEmpresa { get; set; }

        public bool FiltroProductosPorEmpresa { get; set; }
        public string VersionProductos { get; set; }

        public decimal Iva1 { get; set; }
        public decimal Iva2 { get; set; }
        public decimal Iva3 { get; set; }

        public string VersionConfiguracion { get; set; }
        public string EmailsAdministracion { get; set; }
        public string TelefonosAdministracion { get; set; }
        
    }
}
