/*
 * Bundles a Cobro, its CobroDetalle lines and an Id with the inherited Response code.
 */
using GaldaLio.Models;
using System.Collections.Generic;

namespace GaldaLio.ModelMemory
{
    public class CobroCompletoResponse : Respuesta
    {
        public long Id { get; set; }
        public Cobro Cobro { get; set; }
        public ICollection<CobroDetalle> CobroDetalles { get; set; }
    }
}
