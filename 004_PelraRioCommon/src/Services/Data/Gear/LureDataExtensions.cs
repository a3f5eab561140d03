/*
 * Maps stored gear families to domain Lure objects. The list overload picks the brand and category
 * that match the family's ids from the collections it is given, then delegates to the single-value
 * overload, which copies the shared fields through CopyCommonFields.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Gear;
using Brand = PelraRio.Domain.Gear.Brand;
using GearCategory = PelraRio.Domain.Gear.GearCategory;
using GearFamily = PelraRio.LocalStorage.Models.Gear.GearFamily;
using Lure = PelraRio.Domain.Gear.Lure;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class LureDataExtensions
    {
        public static Lure ToDomainLure(this GearFamily dataLure,
            IEnumerable<Brand> brands,
            PelraRio.Domain.Gear.GearType domainGearType,
            IEnumerable<GearCategory> lureCategories)
        {
            // First throws InvalidOperationException when no brand matches, so brands must contain
            // every BrandId that is set. A family without a BrandId gets a null brand.
            var domainBrand = dataLure.BrandId.HasValue
                ? brands.First(m => m.Id == dataLure.BrandId.GetValueOrDefault())
                : null;
            // The same rule holds for categories: a GearCategoryId that is set but missing from
            // lureCategories throws, and an unset one gives null.
            var gearCategory = dataLure.GearCategoryId.HasValue
                ? lureCategories.First(b => b.Id == dataLure.GearCategoryId.GetValueOrDefault())
                : null;
            return dataLure.ToDomainLure(domainBrand, domainGearType, gearCategory);
        }

        public static Lure? ToDomainLure(this GearFamily? dataLure,
            Brand domainBrand,
            PelraRio.Domain.Gear.GearType domainGearType,
            GearCategory? gearCategory)
        {
            // A null family gives a null Lure instead of an exception, so a caller passing a
            // possibly missing family must handle a null result.
            if (dataLure == null) return null;
            var domainLure = new Lure();
            dataLure.CopyCommonFields(domainLure, domainBrand, domainGearType, gearCategory);
            return domainLure;
        }
    }
}
