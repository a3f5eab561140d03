/*
 * Returns the bait gear categories that are not deleted, using the shared base-class lookup with
 * the Bait gear type.
 */
using JalvoTro.Shared.Enums;

using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public class BaitCategoryDataService : GearCategoryDataServiceBase
    {
        public ServiceResult<GearCategory[]> GetAllNotDeleted()
            => GetAllNotDeleted(JalvoTro.Shared.Enums.GearType.Bait);
    }
}
