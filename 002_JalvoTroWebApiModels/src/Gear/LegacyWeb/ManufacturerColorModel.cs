/*
 * A named manufacturer color, keyed by long, with image, optional primary and secondary color ids
 * and manufacturer id.
 */
using System;

namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class ManufacturerColorModel : BaseModelWithName<long>
    {
        public string ImageUrl { get; set; }
        
        public int? PrimaryColorId { get; set; }

        public int? SecondaryColorId { get; set; }

        public long? ManufacturerId { get; set; }

        /// <summary>
        /// Marked Obsolete, so any code using it gets a compiler warning.
        /// </summary>
        [Obsolete]
        public long? LureId { get; set; }

    }
}
