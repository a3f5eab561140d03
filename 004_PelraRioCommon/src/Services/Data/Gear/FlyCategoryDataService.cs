using JalvoTro.Shared.Enums;
namespace PelraRio.Common.Services.Data.Gear
{
    /// <summary>
    /// Service class for Fly categories
    /// </summary>
    public class FlyCategoryDataService : GearCategoryDataServiceBase
    {
        /// <summary>
        /// Shortcut for the base query with the fly gear type.
        /// </summary>
        public ServiceResult<Domain.Gear.GearCategory[]> GetAllNotDeleted()
        {
            return GetAllNotDeleted(GearType.Fly);
        }
    }
}
