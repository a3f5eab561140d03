/*
 * Converts a stored gear type into a domain GearType, copying its id, name, deletion and
 * last-updated values. A null record maps to null.
 */
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using GearTypeData = PelraRio.LocalStorage.Models.Gear.GearType;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class GearTypeExtensions
	{
		public static GearType ToDomain(this GearTypeData data)
		{
			if (data == null) return null;

			var gearType = new GearType
			{
				Id = data.Id,
				Name = data.Name,
				Deleted = data.DeletedDto.ToNullableDto(),
				LastUpdated = data.LastUpdated.ToDtoWithOffsetFromDto(data.LastUpdatedDto)
			};
			return gearType;
		}
	}
}
