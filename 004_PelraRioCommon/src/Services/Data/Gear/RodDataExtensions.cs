/*
 * Maps a stored gear family onto a new Rod by copying shared fields; the parameters arrive as
 * category, type, brand but CopyCommonFields takes brand, type, category.
 */
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class RodDataExtensions
    {
        public static Rod ToDomainRod(this LocalStorage.Models.Gear.GearFamily dataRod, GearCategory domainGearCategory, GearType domainGearType, Brand domainBrand)
        {
            var rod = new Rod();
            dataRod.CopyCommonFields(rod, domainBrand, domainGearType, domainGearCategory);

            return rod;
        }
    }
}
