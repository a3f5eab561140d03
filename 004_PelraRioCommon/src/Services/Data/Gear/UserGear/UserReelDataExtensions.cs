/*
 * Converts a stored user gear record and its property rows into a UserReel. The first overload
 * picks the reel from a collection by GearFamilyId. The second copies the common values and reads
 * the reel-specific properties by key.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.UserGear;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserReelDataExtensions
    {
        #region Object Functions

        public static UserReel ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserReel, IEnumerable<UserGearPropertyValue> propertyValues, IEnumerable<Reel> reels)
        {
            // First throws InvalidOperationException if no reel has the record's GearFamilyId.
            var domainReel = reels.First(r => r.Id == dataUserReel.GearFamilyId);

            return ToDomain(dataUserReel, propertyValues, domainReel);
        }

        public static UserReel ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserReel, IEnumerable<UserGearPropertyValue> propertyValues, Reel domainReel)
        {
            // Null-record handling exists only in this overload, which returns null.
            if (dataUserReel is null) return null;

            var userReel = new UserReel();
            dataUserReel.CopyCommonValues(userReel, domainReel);

            userReel.ModelNumber = propertyValues.ToArray().PropVal("Reel.ModelNumber");
            // GearRatio is the one value here read through PropValAsDecimal, and the others remain
            // strings.
            userReel.GearRatio = propertyValues.ToArray().PropValAsDecimal("Reel.GearRatio");
            userReel.CustomReel = propertyValues.ToArray().PropVal("Common.CustomModel");
            userReel.CustomBrand = propertyValues.ToArray().PropVal("Common.CustomBrand");

            return userReel;
        }

        #endregion Object Functions
    }
}
