/*
 * Builds the domain gear items of a given family. Each item's property values are loaded with a
 * separate repository call, and every item is linked back to the family object the caller passed
 * in. The first failed property lookup fails the whole call, and the items built before it are
 * discarded.
 */
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using MvvmCross;
using System.Collections.Generic;

namespace PelraRio.Common.Services.Data.Gear
{
	public class GearItemDataService
	{

		private readonly GearItemRepository _gearItemRepository = Mvx.IoCProvider.Resolve<GearItemRepository>();

		private readonly GearItemPropertyRepository _gearItemPropertyRepository = Mvx.IoCProvider.Resolve<GearItemPropertyRepository>();
			/// <summary>
			/// gearFamily must not be null. Only its Id is used for the lookup.
			/// </summary>
			public ServiceResult<List<Domain.Gear.GearItem>> GetAllForGearFamily(Domain.Gear.GearFamily gearFamily)
		{
			var gearItemsResult = _gearItemRepository.GetAllForFamily(gearFamily.Id);
			if (gearItemsResult.Failure) return ServiceResult<List<Domain.Gear.GearItem>>.IsFailure(gearItemsResult);

			var domainGearItems = new List<Domain.Gear.GearItem>();
			foreach (var dataGearItem in gearItemsResult.Payload)
            {
                var gearItemPropertiesResult = _gearItemPropertyRepository.GetPropertiesForGearItem(dataGearItem.Id);
                if (gearItemPropertiesResult.Failure) return ServiceResult<List<Domain.Gear.GearItem>>.IsFailure(gearItemPropertiesResult);

				var item = dataGearItem.ToDomain(gearItemPropertiesResult.Payload);
                // Every item gets the same family instance, so the family is not reloaded once per
                // item.
                item.GearFamily = gearFamily;
				domainGearItems.Add(item);
			}

			return ServiceResult<List<Domain.Gear.GearItem>>.IsSuccess(domainGearItems);
		}
	}
}
