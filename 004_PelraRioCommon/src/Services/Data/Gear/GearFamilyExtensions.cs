using PelraRio.Common.Extensions;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using BaseEntity = PelraRio.LocalStorage.Models.Gear.GearFamily;

namespace PelraRio.Common.Services.Data.Gear
{
	public static class GearFamilyExtensions
	{
		public static Domain.Gear.GearFamily ToDomain(this BaseEntity dataGearFamily, Brand domainBrand, GearType domainGearType, GearCategory domainGearCategory)
		{
			var gearFamily = new Domain.Gear.GearFamily();
			CopyCommonFields(dataGearFamily, gearFamily, domainBrand, domainGearType, domainGearCategory);
			return gearFamily;
		}

		public static Domain.Gear.GearFamily ToDomain(this BaseEntity dataGearFamily, Brand domainBrand, IEnumerable<GearType> domainGearTypes, IEnumerable<GearCategory> domainGearCategories)
		{
			GearCategory gearCategory = null;
			if (dataGearFamily.GearCategoryId.HasValue)
			{
				// Single throws if the category id is not in the list or appears in it more than
				// once. A family without a category gets null and skips the search.
				gearCategory = domainGearCategories.Single(c => c.Id == dataGearFamily.GearCategoryId);
			}

			// The gear type is always required. The same Single rule applies, so the list must
			// hold exactly one type with a matching id.
			return dataGearFamily.ToDomain(domainBrand, domainGearTypes.Single(t => t.Id == dataGearFamily.GearTypeId), gearCategory);
		}

		public static Domain.Gear.GearFamily ToDomain(this BaseEntity dataGearFamily, IEnumerable<Brand> domainBrands, IEnumerable<GearType> domainGearTypes, IEnumerable<GearCategory> domainGearCategories)
		{
			// A null BrandId gives a null brand without searching the list.
			var domainBrand = dataGearFamily.BrandId.HasValue
				? domainBrands.Single(db => dataGearFamily.BrandId == db.Id)
				: null;
			return dataGearFamily.ToDomain(domainBrand, domainGearTypes, domainGearCategories);
		}
		/// <summary>
		/// Overwrites every common field on the target, including setting Brand, GearType and
		/// GearCategory to null when null is passed. The category defaults to null when it is left
		/// out.
		/// </summary>
		public static void CopyCommonFields(this BaseEntity dataGearFamily, Domain.Gear.GearFamily domainGearFamily, Brand domainBrand,
			GearType domainGearType, GearCategory domainGearCategory = null)
		{
			domainGearFamily.Id = dataGearFamily.Id;
			domainGearFamily.Deleted = dataGearFamily.DeletedDto.ToNullableDto();
			domainGearFamily.LastUpdated = dataGearFamily.LastUpdated.ToDtoWithOffsetFromDto(dataGearFamily.LastUpdatedDto);
			domainGearFamily.Name = dataGearFamily.Name;
			domainGearFamily.ImageUrl = dataGearFamily.ImageUrl;
			domainGearFamily.ShopUrl = dataGearFamily.ShopUrl;
			domainGearFamily.Brand = domainBrand;
			domainGearFamily.GearType = domainGearType;
			domainGearFamily.GearCategory = domainGearCategory;
			domainGearFamily.ConnectedDeviceType = dataGearFamily.ConnectedDeviceType;
		}
	}
}
