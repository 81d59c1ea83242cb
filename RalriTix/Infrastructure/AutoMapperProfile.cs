using AutoMapper;
using GaldaLio.Interfaces;
using GaldaLio.Models;

namespace RalriTix.Infrastructure
{
    /// <summary>
    /// The maps the app asks for: a collection line into the line being edited, and the draft
    /// order's client data into a client.
    /// </summary>
    public class AutoMapperProfile : Profile
    {
        public AutoMapperProfile()
        {
            CreateMap<ICobroDetalle, CobroDetalleActual>();
            CreateMap<TempPedido, Cliente>();
        }
    }
}
