/*
 * Maps stored gear families to domain Reel objects through three chained overloads. The overload
 * taking brand and category lists resolves the brand, and the one taking a category list resolves
 * the category. Both end in the single-value overload, which copies the shared fields with
 * CopyCommonFields.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Gear;
using Brand = PelraRio.Domain.Gear.Brand;
using GearCategory = PelraRio.Domain.Gear.GearCategory;
using GearFamily = PelraRio.LocalStorage.Models.Gear.GearFamily;
using Reel = PelraRio.Domain.Gear.Reel;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class ReelDataExtensions
    {
        public static Reel ToDomainReel(this GearFamily dataReel,
            Brand brand,
            PelraRio.Domain.Gear.GearType domainGearType,
            IEnumerable<GearCategory> reelCategories)
        {
            // First throws when a GearCategoryId is set but has no match in reelCategories. A
            // family without one gets a null category.
            var gearCategory = dataReel.GearCategoryId.HasValue
                ? reelCategories.First(rt => rt.Id == dataReel.GearCategoryId!.Value)
                : null;
            return dataReel.ToDomainReel(brand, domainGearType, gearCategory);
        }
        public static Reel ToDomainReel(this GearFamily dataReel,
            Brand? domainBrand,
            PelraRio.Domain.Gear.GearType domainGearType,
            GearCategory? gearCategory)
        {
            var domainReel = new Reel();
            dataReel.CopyCommonFields(domainReel, domainBrand, domainGearType, gearCategory);
            return domainReel;
        }
        public static Reel ToDomainReel(this GearFamily dataReel,
            IEnumerable<Brand> brands,
            PelraRio.Domain.Gear.GearType domainGearType,
            IEnumerable<GearCategory> reelCategories)
        {
            // A BrandId that is set must appear in brands, or First throws. The category is then
            // resolved by the category-list overload above.
            var domainBrand = dataReel.BrandId.HasValue
                ? brands.First(m => m.Id == dataReel.BrandId.GetValueOrDefault())
                : null;
            return dataReel.ToDomainReel(domainBrand, domainGearType, reelCategories);
        }
    }
}
