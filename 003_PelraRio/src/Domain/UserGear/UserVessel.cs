/*
 * A user's vessel: a catalog Vessel plus user-entered model year, Hin, color, model, paddles, Pfd
 * and mods. GetDisplayName prefers the custom model over the catalog vessel name.
 */
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;
using System;

namespace PelraRio.Domain.UserGear
{
    public class UserVessel : UserGear
    {
        public override GearType GearType => GearType.Vessel;
        /// <summary>
        /// Converts a plain GearFamily into a Vessel on each access. The converted Type keeps its
        /// Kayak default because the copy constructor does not set it, and a null GearFamily
        /// throws.
        /// </summary>
        public Vessel Vessel => GearFamily as Vessel ?? new Vessel(GearFamily);
        public int? ModelYear { get; set; }
        public string Hin { get; set; }
        public string CustomColor { get; set; }
        public string CustomModel { get; set; }
        public string CustomPaddles { get; set; }
        public string CustomPfd { get; set; }
        public string Mods { get; set; }

        public override string GetDisplayName(bool includeBrand = false)
        {
            var name = default(string);

            if (!string.IsNullOrWhiteSpace(CustomModel))
            {
                name = CustomModel;
            }
            else
            {
                name = Vessel?.Name;
            }

            // For example, with includeBrand, a brand name "X" and custom model "Y", the result is
            // "X Y". With neither set, the result is an empty string.
            return ((includeBrand ? GetBrandName() : null) + " " + name).Trim();
        }
    }
}
