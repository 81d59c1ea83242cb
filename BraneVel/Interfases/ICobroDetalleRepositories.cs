/*
 * CRUD contract for CobroDetalle keyed by long, plus a query for the details whose IdCobro matches
 * a given value.
 */
using GaldaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
    [Preserve(AllMembers = true)]
    public interface ICobroDetalleRepositories : ICrud<CobroDetalle, long>
    {
        Task<ICollection<CobroDetalle>> GetCobroDetalleByIdCobro(long IdCobro);
    }
}
