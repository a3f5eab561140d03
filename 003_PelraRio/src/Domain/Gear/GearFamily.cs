/*
 * Catalog product family that Rod, Reel, Line, Lure, Fly, Bait and Vessel derive from. The copy
 * constructor turns a generic GearFamily into one of those subclasses by copying each of its
 * fields. The Get* methods supply IBrowsableGearProduct's members and return null, or -1 for the
 * brand id, when Brand or GearCategory is missing.
 */
using JalvoTro.Shared;
using System;

namespace PelraRio.Domain.Gear
{
    public class GearFamily : GearBase
    {
        public GearFamily()
        {
        }

        //Used for making derived classes like Rod, Fly, etc
        public GearFamily(GearFamily gearFamily)
        {
            // References are copied as they are, so the new object shares Brand, GearType and
            // GearCategory with its source. A null source throws NullReferenceException here.
            Id = gearFamily.Id;
            Deleted = gearFamily.Deleted;
            LastUpdated = gearFamily.LastUpdated;
            Name = gearFamily.Name;
            ImageUrl = gearFamily.ImageUrl;
            ShopUrl = gearFamily.ShopUrl;
            Brand = gearFamily.Brand;
            GearType = gearFamily.GearType;
            GearCategory = gearFamily.GearCategory;
            Discontinued = gearFamily.Discontinued;
            ConnectedDeviceType = gearFamily.ConnectedDeviceType;
        }

        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public DateTimeOffset? Discontinued { get; set; }
        public string ShopUrl { get; set; }
        public Brand Brand { get; set; }
        public GearCategory GearCategory { get; set; }
        public GearType GearType { get; set; }
        
        public virtual string GetBrandName() => Brand?.Name;
        
        /// <summary>
        /// Id is an int and cannot be null, so -1 is the value that stands for "no brand attached".
        /// </summary>
        public virtual long GetBrandId() => Brand?.Id ?? -1;
        
        public virtual string GetDescription() => GearCategory?.Name;

        public virtual string GetDisplayName() => Name;
        
        public virtual string GetImageName() => ImageUrl;
        
        /// <summary>
        /// Not virtual, unlike the other getters, so subclasses cannot change the purchase link.
        /// </summary>
        public string GetPurchaseUrl() => ShopUrl;

        public ConnectedDeviceTypeEnum? ConnectedDeviceType { get; set; }
    }
}
