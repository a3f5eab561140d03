/*
 * A user's lure whose name prefers the catalogue lure name, then the custom text, then the
 * category, and whose description joins brand, size and notes.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public class UserLure : UserGear
    {
        public override GearType GearType => GearType.Lure;

        /// <summary>
        /// GearFamily if it is a Lure, else a new Lure wrapping it, so this is never null.
        /// </summary>
        public Lure Lure => GearFamily as Lure ?? new Lure(GearFamily);

        public string Size { get; set; }
        public string SizeUnit { get; set; }
        public Color PrimaryColor { get; set; }
        public Color SecondaryColor { get; set; }
        public GearItem LureColor { get; set; }
        public string CustomLure { get; set; }

        public override string GetDisplayName(bool includeBrand = false)
        {
            return GetDisplayName(includeBrand, true);
        }

        public string GetDisplayName(bool includeBrand, bool categoryFallback)
        {
            var typeName = string.Empty;

            if (!string.IsNullOrWhiteSpace(Lure?.Name))
            {
                return Lure.Name;
            }
            
            if (!string.IsNullOrWhiteSpace(CustomLure))
            {
                return CustomLure;
            }
            
            if (categoryFallback && !string.IsNullOrWhiteSpace(Lure?.GearCategory?.Name))
            {
                return Lure.GearCategory.Name;
            }

            // Reached only when no name was found, so typeName is still empty here and the result
            // is the brand when includeBrand is true, else an empty string.
            return ($"{(includeBrand ? GetBrandName() : null)} {typeName}").Trim();
        }

        public string GetDisplayDescription()
        {
            // Starts with the catalogue brand or CustomBrand; if both are null the leading ", " is
            // removed by TrimStart, so for example Size "4" and SizeUnit "in" give "4 in".
            var displayText = $"{Lure.Brand?.Name ?? CustomBrand}, ";

            if (!string.IsNullOrWhiteSpace(Size) && !string.IsNullOrWhiteSpace(SizeUnit))
            {
                displayText += $"{Size} {SizeUnit}, ";
            }
            else if (!string.IsNullOrWhiteSpace(Size))
            {
                displayText += $"{Size}, ";
            }

            if (!string.IsNullOrWhiteSpace(Notes))
            {
                displayText += Notes;
            }

            return displayText.Trim().TrimEnd(new[] {',', ' '}).TrimStart(new[] {',', ' '});
        }
    }
}
