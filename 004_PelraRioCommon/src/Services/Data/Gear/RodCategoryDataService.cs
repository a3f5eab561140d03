/*
 * Lists the not-deleted rod categories by passing the rod gear type to the shared base lookup.
 */
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public class RodCategoryDataService : GearCategoryDataServiceBase
    {
        public ServiceResult<GearCategory[]> GetAllNotDeleted()
        {
            return GetAllNotDeleted(JalvoTro.Shared.Enums.GearType.Rod);
        }
    }
}
