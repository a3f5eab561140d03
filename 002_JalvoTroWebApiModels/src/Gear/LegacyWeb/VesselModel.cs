/*
 * A vessel gear entry with its VesselType, a list of manufacturer colors and a shop link.
 */
using System.Collections.Generic;
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class VesselModel : GearModel
    {
        public VesselType VesselType { get; set; }

        public List<ManufacturerColorModel> ManufacturerColors { get; set; }

        public string ShopUrl { get; set; }
    }
}
