/*
 * CRUD contract for TempCobro keyed by long, plus a bool-returning call that builds a Cobro from
 * the temporary data.
 */
using GaldaLio.Models;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
    [Preserve(AllMembers = true)]
    public interface ITempCobroRepositories : ICrud<TempCobro, long>
    {
        Task<bool> CrearCobroDesdeTempCobro(); 
    }
}
