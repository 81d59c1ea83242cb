/*
 * Generic asynchronous CRUD contract: T is the entity type and J the key type used by Get and
 * Delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraneVel.Interfases
{
    public  interface ICrud<T,J>
    {
        Task<T> Get(J Id);

        Task<ICollection<T>> Gets();

        Task<T> Create(T obj);

        Task<T> Update(T obj);

        Task<bool> Delete(J Id);


    }
}
