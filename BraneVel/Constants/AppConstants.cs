namespace BraneVel.Constants
{
    public class AppConstants
    {
        public AppConstants()
        {
        }

        /// <summary>
        /// Every endpoint below is built from this base once, when the class is first used, so
        /// changing it at runtime does not update them. The setting RUTA_SERVICIO, when set, takes
        /// the place of the company server's address.
        /// </summary>
        public static string RutaServicio = System.Environment.GetEnvironmentVariable("RUTA_SERVICIO") ?? "https://vendorservice.example/fvvendorservice/";

        public static string RazonSocial = "Comercial Ejemplo";

        public static string Direccion  = "Ciudad Ejemplo";

        public static string LoginPostUrl = RutaServicio + "api/Login";

        public static string SyncGetItemsUrl = RutaServicio + "api/SyncItems/GetItems3";

        public static string ConfigurationUrl = RutaServicio + "api/SyncItems/GetConfiguracion";

        public static string PostSync = RutaServicio + "api/SyncItems/PostSync";
    }
}
