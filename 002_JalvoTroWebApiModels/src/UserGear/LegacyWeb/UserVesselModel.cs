/*
 * Legacy web view of a vessel held as user gear, adding model year, custom manufacturer, model,
 * color and accessory fields.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.UserGear.LegacyWeb
{
    public class UserVesselModel : UserGearModel
    {
        /// <summary>
        /// Aliases the inherited GearId, so writing either property changes the same value.
        /// </summary>
        public long VesselId { get => GearId; set => GearId = value; }

        /// <summary>
        /// Validation accepts years 1900 through 2200 inclusive; a null year passes.
        /// </summary>
        [Range(1900, 2200)]
        public int? ModelYear { get; set; }

        public string Hin { get; set; }

        public string CustomPaddle { get; set; }

        public string CustomPfd { get; set; }

        public string Mods { get; set; }

        public string CustomManufacturer { get; set; }

        public string CustomManufacturerColor { get; set; }

        public string CustomModel { get; set; }

        public int? ManufacturerColorId { get; set; }
    }
}
