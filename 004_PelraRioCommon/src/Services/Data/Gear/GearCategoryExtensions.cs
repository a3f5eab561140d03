/*
 * Maps a stored gear category to its domain form, copying id and name and converting the deleted
 * and last-updated dates; a null record yields null instead of an exception.
 */
using PelraRio.Common.Extensions;
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class GearCategoryExtensions
    {
        public static Domain.Gear.GearCategory ToDomain(this GearCategory data)
        {
            if (data == null)
            {
                return null;
            }

            var domain = new Domain.Gear.GearCategory
            {
                Id = data.Id,
                Name = data.Name,
                Deleted = data.DeletedDto.ToNullableDto(),
                LastUpdated = data.LastUpdated.ToDtoWithOffsetFromDto(data.LastUpdatedDto),
            };

            return domain;
        }
    }
}
