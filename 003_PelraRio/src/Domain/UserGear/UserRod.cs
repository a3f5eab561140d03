/*
 * A user's rod, either a catalog rod or a custom one. A catalog rod is a GearFamily, optionally
 * with a specific GearItem. A custom rod is described by free text and the user's own length,
 * power and action. Rod and SpecificRod build typed views on each access rather than storing them.
 * GetDisplayName picks the first non-blank value of custom name, rod name, category and brand.
 * GetLengthDisplayText prefers the catalog length over the user's entry.
 */
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;
using System;

namespace PelraRio.Domain.UserGear
{
    public class UserRod : UserGear
    {
        public override GearType GearType => GearType.Rod;

        /// <summary>
        /// Depending on whether this is a standard (from database) or custom rod, this will return the correct instance
        /// </summary>
        public Rod Rod => GearFamily as Rod ?? new Rod(GearFamily);
        
        /// <summary>
        /// Only for standard, specific rods
        /// </summary>        
        public SpecificRod SpecificRod => GearItem != null ? new SpecificRod(GearFamily, GearItem) : null;

        /// <summary>
        /// Free-text rod name; when it is non-blank it takes priority over the catalog name in
        /// GetDisplayName.
        /// </summary>
        public string CustomRod { get; set; }
        // the original length entry (before reconciling against standard rod length)
        public int? LengthInches { get; set; }        
        public decimal? FlyRodWeight { get; set; }
        public RodPower? Power { get; set; }
        public RodAction? Action { get; set; }

        /// <summary>
        /// True if the standard rod is a connected device
        /// </summary>
        public bool IsConnectedRod => Rod?.ConnectedDeviceType != null;

        public override string GetDisplayName(bool includeBrand = false)
        {
            // Falls through custom name, catalog name and category in turn. If all three are
            // blank, the brand alone is returned trimmed, with no second brand prefix even when
            // includeBrand is set.
            var name = CustomRod;

            if (string.IsNullOrWhiteSpace(name))
            {
                // Rod never returns null. A plain GearFamily is converted on each access, and a
                // null GearFamily reaches the Rod copy constructor, which dereferences it.
                name = Rod?.Name;
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Rod?.GearCategory?.Name;
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                name = GetBrandName();

                if (!string.IsNullOrWhiteSpace(name))
                {
                    return name.Trim();
                }
            }
            
            if (string.IsNullOrWhiteSpace(name))
            {
                name = Rod?.GearCategory?.Name;
            }

            // Adds the brand in front when asked, and Trim removes the gap left by a null part.
            // For example, brand "X" with name "Pro 7" gives "X Pro 7", and no brand gives "Pro
            // 7".
            return ((includeBrand ? GetBrandName() : null) + " " + name).Trim();
        }

        public UserRod()
        {
        }

        /// <summary>
        /// Builds a catalog-backed user rod from a SpecificRod. Reading Power and Action throws if
        /// the item lacks a numeric Rod.Power or Rod.Action.
        /// </summary>
        public UserRod(PelraRio.Domain.Gear.SpecificRod fromRod)
        {
            LengthInches = fromRod.LengthInches;
            // Stores the SpecificRod itself as GearFamily, so the Rod view returns it without
            // converting.
            GearFamily = fromRod;
            GearItem = fromRod.GearItem;

            Power = fromRod.Power;
            Action = fromRod.Action;
        }

        public string GetLengthDisplayText()
        {
            // The catalog length wins over the user's entry, and SpecificRod is rebuilt on each
            // access.
            var inches = SpecificRod?.LengthInches ?? LengthInches;
            if (inches != null)
            {
                // Integer division splits the total into feet and leftover inches. For example, 90
                // gives 7'6", 84 gives 7', 6 gives 6", and 0 gives an empty string.
                var feet = inches / 12;
                var remainingInches = inches % 12;
                var feetStr = feet > 0 ? feet + "'" : string.Empty;
                var inchStr = remainingInches > 0 ? remainingInches + "\"" : string.Empty;
                return (feetStr + inchStr).Trim();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
