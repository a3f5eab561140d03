/*
 * A user's fly, with a size and a custom name; the name prefers the custom text, then the
 * category, and the description joins size and notes.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public class UserFly : UserGear
    {
        public override GearType GearType => GearType.Fly;

        /// <summary>
        /// Wraps GearFamily in a new Fly unless it already is one.
        /// </summary>
        public Fly Fly => GearFamily as Fly ?? new Fly(GearFamily);

        public string Size { get; set; }
        public string CustomFly { get; set; }

        public override string GetDisplayName(bool includeBrand = false)
        {
            return GetDisplayName(includeBrand, true);
        }

        /// <summary>
        /// includeBrand is not read; with categoryFallback false and no CustomFly the result is an
        /// empty string.
        /// </summary>
        public string GetDisplayName(bool includeBrand, bool categoryFallback)
        {
            if (!string.IsNullOrWhiteSpace(CustomFly))
            {
                return CustomFly;
            }

            if (categoryFallback && !string.IsNullOrWhiteSpace(Fly?.GearCategory?.Name))
            {
                return Fly.GearCategory.Name;
            }

            return string.Empty;
        }

        public string GetDisplayDescription()
        {
            var displayText = string.Empty;

            if (!string.IsNullOrWhiteSpace(Size))
            {
                displayText += $"{Size}, ";
            }

            if (!string.IsNullOrWhiteSpace(Notes))
            {
                displayText += Notes;
            }

            // For example Size "12" and no notes build "12, " and return "12".
            return displayText.Trim().TrimEnd(new[] {',', ' '}).TrimStart(new[] {',', ' '});
        }
    }
}
