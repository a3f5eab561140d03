/*
 * Gear-product lookups wrapped in ServiceResult. A non-generic base covers search listings, and a
 * generic variant covers brand and id lookups.
 */
using PelraRio.Common.Models.Domain;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using System.Collections.Generic;

namespace PelraRio.Common.ServiceDefinition.Gear
{
	public interface IBrowsableGearProductGearService
	{
		ServiceResult<IEnumerable<SearchableProduct>> GetAllForSearch();
	}

	public interface IBrowsableGearProductGearService<T> : IBrowsableGearProductGearService
		where T : GearFamily, IBrowsableGearProduct
	{
		ServiceResult<T[]> GetAllGoodItemsForBrand(Brand brand);
		ServiceResult<T> Get(int id);
	}
}
