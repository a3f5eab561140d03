/*
 * Reads every Pack row with a raw select through the inherited Query wrapper; the extra try/catch
 * turns any exception escaping that call into a failure carrying its message.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Packs;

namespace PelraRio.LocalStorage.Repository
{
    public class PackRepository : SyncRepository<Pack, System.Guid>
    {
        public ServiceResult<Pack[]> GetAll()
        {
            ServiceResult<Pack[]> r;
            try
            {
                r = Query(db => db.Query<Pack>("select * from Packs").SafeToArray());
            }
            catch (System.Exception e)
            {
                r = ServiceResult<Pack[]>.IsFailure(e.Message, e);
            }
            return r;
        }
    }
}
