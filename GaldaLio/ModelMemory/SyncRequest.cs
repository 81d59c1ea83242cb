/*
 * Groups collections of client, order and Cobro replies into one request object, with each reply
 * keeping its own Response code.
 */
using GaldaLio.Models;
using System.Collections.Generic;

namespace GaldaLio.ModelMemory
{
    public class SyncRequest
    {
        public ICollection<ClienteResponse> Clientes { get; set; }
        public ICollection<PedidoCompletoResponse> Pedidos { get; set; }
        public ICollection<CobroCompletoResponse> Cobros { get; set; }
    }
}
