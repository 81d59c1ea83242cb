using GaldaLio.Models;
using Xamarin.Forms.Internals;

namespace BraneVel.Interfases
{
    /// <summary>
    /// Saved collections with their lines.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ICobroRepositories : ICrud<Cobro, long>
    {
    }
}
