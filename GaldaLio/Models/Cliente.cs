using System;
using GaldaLio.Interfaces;
using SQLite;

namespace GaldaLio.Models
{
    public class Cliente : ICliente
    {
        /// <summary>
        /// Local key generated on the device. It is distinct from the server Id and
        /// IdClienteServidor fields below.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long IdCliente { get; set; }
        //Corresponde al Id del Servidor
        public long Id { get; set; }
        public long IdClienteServidor { get; set; }
        //Id del sistema externo Ej: ERP
        public string IdClienteTercero { get; set; }


        //Id Interno que se debe crear en el dispositivo movil, en caso que el cliente se cree, deberia llevar un idInterno generado en el dispositivo
        public string IdInterno { get; set; }

        public string Rif { get; set; }

        public string RazonSocial { get; set; }

        public string Direccion { get; set; }

        public string Telefono { get; set; }

        public string Email { get; set; }

        public string PersonaContacto { get; set; }

        public int IdEmpresa { get; set; }

        /// <summary>
        /// Text, so it matches the string Id of Zona.
        /// </summary>
        public string IdZona { get; set; }

        public int Status { get; set; }

        public int Origen { get; set; }
        /// <summary>
        /// A local modification date kept for sync.
        /// </summary>
        public DateTime UltimaModificacion { get; set; }

        /// <summary>
        /// Stored as floating-point degrees. CoordenadasValidadas records whether they were
        /// confirmed.
        /// </summary>
        public double Longitud { get; set; }
        public double Latitud { get; set; }
        public bool CoordenadasValidadas { get; set; }
        public string Observaciones { get; set; }
    }
}
