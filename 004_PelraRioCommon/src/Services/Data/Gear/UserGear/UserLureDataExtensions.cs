using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Models.UserGear;
using Color = PelraRio.Domain.Gear.Color;
using GearItem = PelraRio.Domain.Gear.GearItem;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserLureDataExtensions
    {
        #region Object Functions

        public static UserLure ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserLure, IEnumerable<UserGearPropertyValue> propertyValues, Lure domainLure, IEnumerable<Color> colors, IEnumerable<GearItem> lureColors)
        {
            if (dataUserLure is null) return null;
            // A null GearItemId skips the lookup and yields a null lure color. Otherwise First
            // throws if no item in lureColors has that id.
            var lureColor = dataUserLure.GearItemId != null ? lureColors.First(c => c.Id == dataUserLure.GearItemId.Value) : null;
            return ToDomain(dataUserLure, propertyValues, domainLure, colors, lureColor);
        }

        public static UserLure ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserLure, IEnumerable<UserGearPropertyValue> propertyValues, Lure domainLure,
            IEnumerable<Color> domainColors, GearItem lureColor)
        {
            if (dataUserLure is null) return null;

            var primaryColorId = propertyValues.ToArray().PropVal("Lure.PrimaryColorId");
            var secondaryColorId = propertyValues.ToArray().PropVal("Lure.SecondaryColorId");

            Color primaryColor = null;
            Color secondaryColor = null;

            // Each color is parsed on its own. For example, primary "3" with secondary null gives
            // the color with Id 3 as PrimaryColor and null as SecondaryColor.
            if (int.TryParse(primaryColorId, out var tryPrimaryColorId))
            {
                // First throws if the parsed id is not among domainColors.
                primaryColor = domainColors.First(c => c.Id == tryPrimaryColorId);
            }

            if (int.TryParse(secondaryColorId, out var trySecondaryColorId))
            {
                secondaryColor = domainColors.First(c => c.Id == trySecondaryColorId);
            }

            return ToDomain(dataUserLure, propertyValues, domainLure, primaryColor, secondaryColor, lureColor);
        }

        public static UserLure ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserLure, IEnumerable<UserGearPropertyValue> propertyValues, Lure domainLure,
            Color primaryColor, Color secondaryColor, GearItem lureColor)
        {
            // Each overload repeats the null check, so a null record returns null whichever
            // overload is entered.
            if (dataUserLure is null) return null;

            var userLure = new UserLure();
            dataUserLure.CopyCommonValues(userLure, domainLure);

            userLure.PrimaryColor = primaryColor;
            userLure.SecondaryColor = secondaryColor;
            userLure.Size = propertyValues.ToArray().PropVal("Lure.Size");
            userLure.SizeUnit = propertyValues.ToArray().PropVal("Lure.SizeUnit");
            userLure.CustomLure = propertyValues.ToArray().PropVal("Common.CustomModel");
            userLure.CustomBrand = propertyValues.ToArray().PropVal("Common.CustomBrand");
            // The custom color name is stored under a shared "Common." key rather than a "Lure."
            // one.
            var foundColor = propertyValues.ToArray().PropVal("Common.CustomColor");
            userLure.CustomColorName = foundColor;
            userLure.GearItem = lureColor;
            // ImageUrl comes straight from the record, not from a property row.
            userLure.ImageUrl = dataUserLure.ImageUrl;

            return userLure;
        }

        #endregion Object Functions
    }
}
