/*
 * Gives UserGearSnapshot rows the inherited query, insert, update and delete wrappers.
 */
using PelraRio.LocalStorage.Models.UserGear;
namespace PelraRio.LocalStorage.Repository
{
    public class GearSnapshotRepository : RepositoryBase<UserGearSnapshot>
    {
        public GearSnapshotRepository()
        {
        }
    }
}
