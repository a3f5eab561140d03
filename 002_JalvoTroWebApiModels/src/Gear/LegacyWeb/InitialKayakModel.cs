/*
 * Vessels with their manufacturers and manufacturer colors, the colors in the V2 shape, grouped in
 * one payload.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class InitialKayakModel
    {
        public VesselModel[] Vessels { get; set; }

        public ManufacturerColorModelV2[] ManufacturerColors { get; set; }

        public ManufacturerModel[] Manufacturers { get; set; }
    }
}
