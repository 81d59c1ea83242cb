/*
 * Reply carrying one Cliente, its server id and the inherited Response code.
 */
using GaldaLio.Models;

namespace GaldaLio.ModelMemory
{
    public class ClienteResponse:Respuesta
    {
        public long IdClienteServidor { get; set; }
        public Cliente Cliente { get; set; }
    }
}
