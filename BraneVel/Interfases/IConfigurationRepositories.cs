/*
 * CRUD contract for Configuracion keyed by long, plus a parameterless Get that returns a single
 * Configuracion.
 */
using GaldaLio.Models;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
    [Preserve(AllMembers = true)]
    public interface IConfigurationRepositories : ICrud<Configuracion, long>
    {
        Task<Configuracion> Get();
    }
}
