/*
 * A user's bait, whose catalogue bait comes from GearFamily, with a free-text length and unit, and
 * text builders for its name and a comma-separated description.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public class UserBait : UserGear
    {
        public override GearType GearType => GearType.Bait;

        /// <summary>
        /// Uses GearFamily directly when it is a Bait, otherwise wraps it in a new Bait on each
        /// access.
        /// </summary>
        public Bait Bait => GearFamily as Bait ?? new Bait(GearFamily);

        public string Length { get; set; }
        public string UnitOfMeasurement { get; set; }

        public string GetDisplayDescription()
        {
            string displayText = string.Empty;

            if (!string.IsNullOrWhiteSpace(Bait?.Brand?.Name))
            {
                displayText += $"{Bait.Brand.Name}, ";
            }

            if (!string.IsNullOrWhiteSpace(Length) && !string.IsNullOrWhiteSpace(UnitOfMeasurement))
            {
                displayText += $"{Length} {UnitOfMeasurement}, ";
            }
            else if (!string.IsNullOrWhiteSpace(Length))
            {
                displayText += $"{Length}, ";
            }
            else if (!string.IsNullOrWhiteSpace(UnitOfMeasurement))
            {
                displayText += $"{UnitOfMeasurement}, ";
            }

            if (!string.IsNullOrWhiteSpace(Notes))
            {
                displayText += Notes;
            }

            // Drops the trailing separator; for example no brand, Length "3", unit "in" and no
            // notes build "3 in, " and return "3 in".
            return displayText.Trim().TrimEnd(new[] {',', ' '}).TrimStart(new[] {',', ' '});
        }
        
        public override string GetDisplayName(bool includeBrand = false)
        {
            return Bait.Name;
        }
    }
}
