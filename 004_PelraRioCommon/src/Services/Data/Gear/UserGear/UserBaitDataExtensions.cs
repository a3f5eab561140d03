/*
 * Maps a stored user gear record and its property values to a domain UserBait. It copies the
 * shared fields, then reads the bait size and its unit from named properties.
 */
using System.Collections.Generic;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserBaitDataExtensions
    {
        public static Domain.UserGear.UserBait ToDomain(
            this LocalStorage.Models.UserGear.UserGear dataUserBait,
            IEnumerable<LocalStorage.Models.UserGear.UserGearPropertyValue> propertyValues, Domain.Gear.Bait domainBait)
        {
            // A null record maps to null rather than throwing.
            if (dataUserBait is null)
            {
                return null;
            }

            Domain.UserGear.UserBait returnBait = new Domain.UserGear.UserBait();
            dataUserBait.CopyCommonValues(returnBait, domainBait);

            returnBait.Length = propertyValues.PropVal("Bait.Size");
            returnBait.UnitOfMeasurement =  propertyValues.PropVal("Bait.SizeUnit");
            return returnBait;
        }
    }
}
