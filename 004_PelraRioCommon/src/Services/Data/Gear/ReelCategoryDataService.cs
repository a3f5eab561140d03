/*
 * Returns the non-deleted gear categories for the Reel gear type by passing that type to the base
 * class's GetAllNotDeleted.
 */
using PelraRio.Domain.Gear;
using JalvoTro.Shared.Enums;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Common.Services.Data.Gear
{
    public class ReelCategoryDataService : GearCategoryDataServiceBase
    {
        /// <inheritdoc />
        public ServiceResult<GearCategory[]> GetAllNotDeleted() => GetAllNotDeleted(GearType.Reel);
    }
}
