/*
 * A lure gear entry with a required type id, a shop link and a list of its manufacturer colors.
 */
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{

    public class LureModel : GearModel
    {
        public int TypeId { get; set; }

        public string ShopUrl { get; set; }

        public List<ManufacturerColorModel> ManufacturerColors { get; set; }

    }
}
