/*
 * Maps a locally stored brand record to the domain brand and returns null for a null record. Name,
 * image, logo and colour fields are copied unchanged, while the deletion and last-updated times
 * are rebuilt from the record's stored forms.
 */
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class BrandDataExtension
    {
        public static Brand ToDomain(this LocalStorage.Models.Gear.Brand data)
        {
            if (data is null) return null;

            // LastUpdated is built from both the stored ticks and the stored text, so both must be
            // present and consistent. Deleted comes from the text form alone.
            Brand domain = new Brand
            {
                Id = data.Id,
                Deleted = data.DeletedDto.ToNullableDto(),
                LastUpdated = data.LastUpdated.ToDtoWithOffsetFromDto(data.LastUpdatedDto),

                Name = data.Name,
                ImageUrl = data.ImageUrl,
                Featured = data.Featured,
                LogoUrlWide = data.LogoUrlWide,
                LogoUrlSquare = data.LogoUrlSquare,
                BrandBackgroundColor = data.BrandBackgroundColor,
                BrandForegroundColor = data.BrandForegroundColor,
                BadgeBackgroundColor = data.BadgeBackgroundColor,
                BadgeForegroundColor = data.BadgeForegroundColor,
                WideImageOnWhiteUrl = data.WideImageOnWhiteUrl,
            };

            return domain;
        }
    }
}
