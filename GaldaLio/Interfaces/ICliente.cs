/*
 * Declares the client contract: long keys IdCliente and IdClienteServidor, a string IdInterno,
 * contact text fields and map coordinates.
 */
namespace GaldaLio.Interfaces
{
    public interface ICliente
    {
        long IdCliente { get; set; }
        long IdClienteServidor { get; set; }
        string IdInterno { get; set; }
        string Rif { get; set; }
        string RazonSocial { get; set; }
        string Direccion { get; set; }
        string Telefono { get; set; }
        string Email { get; set; }
        string PersonaContacto { get; set; }
        double Longitud { get; set; }
        double Latitud { get; set; }
        /// <summary>
        /// Stored separately from Longitud and Latitud; nothing here ties them together.
        /// </summary>
        bool CoordenadasValidadas { get; set; }
        string Observaciones { get; set; }
        string IdZona { get; set; }
    }
}
