/*
 * Bundles a Pedido and its PedidoDetalle lines with both the local and server order ids, plus the
 * inherited Response code.
 */
using GaldaLio.Models;
using System.Collections.Generic;

namespace GaldaLio.ModelMemory
{
    public class PedidoCompletoResponse : Respuesta
    {
        public long IdPedido { get; set; }
        public long IdPedidoServidor { get; set; }
        public Pedido Pedido { get; set; }
        public ICollection<PedidoDetalle> PedidoDetalles { get; set; }
    }
}
