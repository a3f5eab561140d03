/*
 * Common fields of legacy gear entries, keyed by long: model name, UPC, image link, optional
 * manufacturer id and optional discontinued time.
 */
using System;

namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class GearModel : BaseModelSupportsSync<long>
    {
        public string Model { get; set; }

        public string UPC { get; set; }

        public string ImageUrl { get; set; }

        public long? ManufacturerId { get; set; }

        public DateTimeOffset? Discontinued { get; set; }
    }
}
