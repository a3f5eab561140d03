/*
 * A user's reel with model number, gear ratio and custom name, which can be built from a catalogue
 * SpecificReel.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public class UserReel : UserGear
    {
        public override GearType GearType => GearType.Reel;

        public string ModelNumber { get; set; }
        public decimal? GearRatio { get; set; }

        public string CustomReel { get; set; }

        public UserReel()
        {
        }

        /// <summary>
        /// The SpecificReel itself becomes the GearFamily, and its item, ratio and model number are
        /// copied.
        /// </summary>
        public UserReel(SpecificReel fromReel)
        {
            GearFamily = fromReel;
            GearItem = fromReel.GearItem;
            GearRatio = fromReel.GearRatio;
            ModelNumber = fromReel.ModelNumber;
        }

        /// <summary>
        /// Order: CustomReel, family name, category, then brand; a brand reached this way is
        /// returned alone, so with only brand "B" the result is "B" even with includeBrand. With
        /// all of them empty the result is an empty string.
        /// </summary>
        public override string GetDisplayName(bool includeBrand = false)
        {
            var typeName = CustomReel;

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = GearFamily?.Name;
            }

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = GearFamily?.GearCategory?.Name;
            }

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = GetBrandName();
                if (!string.IsNullOrWhiteSpace(typeName))
                {
                    return typeName.Trim();
                }
            }

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = GearFamily?.GearCategory?.Name;
            }

            return ($"{(includeBrand ? GetBrandName() : null)} {typeName}").Trim();
        }
    }
}
