/*
 * Converts a stored gear item and its property values into a domain GearItem. A null item maps to
 * null, and each property becomes a key/value pair.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using SyncGearItemPropertyValue = PelraRio.LocalStorage.Models.Gear.GearItemPropertyValue;
using SyncGearItem = PelraRio.LocalStorage.Models.Gear.GearItem;
namespace PelraRio.Common.Services.Data.Gear
{
	public static class GearItemExtensions
	{
		public static GearItem ToDomain(this SyncGearItem dataGearItem, IEnumerable<SyncGearItemPropertyValue> properties)
		{
			// The check happens before properties is used, so a null item returns null even when
			// properties is null. For a non-null item, properties must not be null.
			if (dataGearItem == null) return null;

			var gearItem = new GearItem
			{
				Id = dataGearItem.Id,
				Deleted = dataGearItem.DeletedDto.ToNullableDto(),
				LastUpdated = dataGearItem.LastUpdated.ToDtoWithOffsetFromDto(dataGearItem.LastUpdatedDto),
				ImageUrl = dataGearItem.ImageUrl,
				Discontinued = dataGearItem.DiscontinuedDto.ToNullableDto(),
				ColorName = dataGearItem.ColorName,
				Upc = dataGearItem.Upc,
				SwatchUrl = dataGearItem.SwatchUrl,
				Price = dataGearItem.Price
			};
			// The properties are copied in their original order into a new array. An empty
			// sequence gives an empty array.
			gearItem.Properties = properties.Select(p => new GearItemProperty { Key = p.Key, Value = p.Value }).ToArray();
			return gearItem;
		}
	}
}
