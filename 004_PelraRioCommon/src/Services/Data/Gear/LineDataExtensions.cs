/*
 * Maps gear family records to domain Line objects in the same layered way as GearFamilyExtensions.
 * The brand and category are picked by id, and the shared CopyCommonFields fills in the Line.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain.Gear;
using GearFamilyData = PelraRio.LocalStorage.Models.Gear.GearFamily;
namespace PelraRio.Common.Services.Data.Gear
{
	public static class LineDataExtensions
	{
		public static Line ToDomainLine(this GearFamilyData dataLine,
			IEnumerable<Brand> brands, GearType domainGearType, IEnumerable<GearCategory> lineCategories)
		{
			// First is used here instead of Single, so duplicate ids take the first match, while
			// an id missing from the list still throws InvalidOperationException. A null BrandId
			// gives null.
			var domainBrand = dataLine.BrandId.HasValue
				? brands.First(m => m.Id == dataLine.BrandId)
				: null;
			return dataLine.ToDomainLine(domainBrand, domainGearType, lineCategories);
		}

		public static Line ToDomainLine(this GearFamilyData dataLine, Brand domainBrand, GearType domainGearType, IEnumerable<GearCategory> lineCategories)
		{
			// The category lookup follows the same First rule. A family without a category gets
			// null.
			var lineCategory = dataLine.GearCategoryId.HasValue
				? lineCategories.First(rt => rt.Id == dataLine.GearCategoryId)
				: null;
			return dataLine.ToDomainLine(domainBrand, domainGearType, lineCategory);
		}

		public static Line ToDomainLine(this GearFamilyData dataLine, Brand domainBrand, GearType domainGearType, GearCategory domainLineCategory)
		{
			var line = new Line();
            GearFamilyExtensions.CopyCommonFields(dataLine, line, domainBrand, domainGearType, domainLineCategory);
			return line;
		}

    }
}
