/*
 * Base for every kind of user-owned gear. Each subclass fixes its GearType and may override how
 * its name, brand and image are chosen from its own fields and from the catalogue GearFamily and
 * GearItem it points to, alongside server id and timestamps.
 */
using System;
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public abstract class UserGear
    {
        public int? Id { get; set; }
        public long? ServerId { get; set; }
        public GearFamily GearFamily { get; set; }
        public GearItem GearItem { get; set; }
        public string ImageUrl { get; set; }
        public string Notes { get; set; }
        public DateTimeOffset? Created { get; set; }
        public string CustomBrand { get; set; }
        public string CustomColorName { get; set; }
        public abstract GearType GearType { get; }

        /// <summary>
        /// GearFamily may be null here. A catalogue brand wins over the brand the user typed.
        /// </summary>
        public virtual string GetBrandName() => GearFamily?.Brand?.Name ?? CustomBrand;

        public virtual string GetDisplayName(bool includeBrand = false)
        {
            string familyName = null;
            if (!string.IsNullOrWhiteSpace(GearFamily?.GearCategory?.Name))
            {
                familyName = GearFamily.GearCategory.Name;
            }

            // Without a brand the leading space is trimmed; for example includeBrand true, no
            // brand and category "Rod" gives "Rod", and with no category either the result is
            // empty.
            return ($"{(includeBrand ? GetBrandName() : null)} {familyName}").Trim();
        }

        public virtual (string imageUrl, bool isCustom) GetPreferredDisplayImage()
        {
            // The user's own image wins and is flagged custom, then the item's, then the family's;
            // if none is set the result is an empty string.
            if (!string.IsNullOrWhiteSpace(ImageUrl)) return (ImageUrl, true);
            if (!string.IsNullOrWhiteSpace(GearItem?.ImageUrl)) return (GearItem.ImageUrl, false);
            if (!string.IsNullOrWhiteSpace(GearFamily?.ImageUrl)) return (GearFamily.ImageUrl, false);
            return (string.Empty, false);
        }

        public DateTimeOffset LastUpdated { get; set; }
        public DateTimeOffset? Deleted { get; set; }
        public string DeviceId { get; set; }
    }
}
