/*
 * A named family of gear products, linked to an optional brand and category and a required gear
 * type, with image and shop links, an optional discontinued time and optional connected device
 * type.
 */
using System;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.Gear
{
    public class GearFamilyModel : BaseGearModelWithName
    {
        public string ImageUrl { get; set; }

        public string ShopUrl { get; set; }

        public int? BrandId { get; set; }

        public DateTimeOffset? Discontinued { get; set; }

        public int? GearCategoryId { get; set; }

        public int GearTypeId { get; set; }

        public ConnectedDeviceTypeEnum? ConnectedDeviceType { get; set; }
    }
}
