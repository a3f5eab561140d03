using System;
using System.Linq;
using System.Collections.Generic;
using MoreLinq;
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models.UserGear;
using domain = PelraRio.Domain.UserGear;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    /// <summary>
    /// Shared conversions between stored user gear rows and domain models, plus property lookups by
    /// key.
    /// </summary>
    public static class UserGearDataExtensions
    {
        /// <summary>
        /// Copies shared values about UserGear from the db to the domain model
        /// </summary>
        public static void CopyCommonValues(
            this LocalStorage.Models.UserGear.UserGear dataUserGear, 
            domain.UserGear domainUserGear,
            GearFamily domainGearFamily)
        {
            // The stored Id is narrowed to int; values beyond int range would overflow.
            domainUserGear.Id = (int)dataUserGear.Id;
            domainUserGear.ServerId = dataUserGear.ServerId;
            domainUserGear.Deleted = dataUserGear.DeletedDto.ToNullableDto();
            // LastUpdated combines the ticks with the offset kept in the stored text form.
            domainUserGear.LastUpdated = dataUserGear.LastUpdated.ToDtoWithOffsetFromDto(dataUserGear.LastUpdatedDto);
            domainUserGear.GearFamily = domainGearFamily;
            domainUserGear.ImageUrl = dataUserGear.ImageUrl;
            domainUserGear.Notes = dataUserGear.Notes;
            domainUserGear.Created = dataUserGear.CreatedDto.ToNullableDto();
            // Upper-cased on read as well as on write, so older mixed-case values still compare
            // equal.
            domainUserGear.DeviceId = dataUserGear.DeviceId?.ToUpper();
        }

        /// <summary>
        /// Copies shared properties on UserGear from the domain model to the db model
        /// </summary>
        public static void UpdateCommonValues(
            this domain.UserGear domainUserGear, 
            LocalStorage.Models.UserGear.UserGear dataUserGear,
            DateTimeOffset? now = null)
        {
            dataUserGear.ImageUrl = domainUserGear.ImageUrl;
            dataUserGear.Notes = domainUserGear.Notes;
            // GearFamily must not be null on the domain model, or this throws.
            dataUserGear.GearFamilyId = domainUserGear.GearFamily.Id;
            dataUserGear.GearItemId = domainUserGear.GearItem?.Id;
            // Ticks and text are both written so the offset survives; a null Deleted clears both.
            dataUserGear.Deleted = domainUserGear.Deleted?.Ticks;
            dataUserGear.DeletedDto = domainUserGear.Deleted?.ToStringWithMs();
            dataUserGear.DeviceId = domainUserGear.DeviceId?.ToUpper();

            // With no instant given, the current time is used; callers pass one to align it with
            // Created.
            now = now ?? DateTimeOffset.Now;
            dataUserGear.LastUpdated = now.Value.Ticks;
            dataUserGear.LastUpdatedDto = now.Value.ToStringWithMs();
            // Every update flags the row for sync again.
            dataUserGear.ShouldSync = true;
        }

        /// <summary>
        /// Gets the value for the specified property key
        /// </summary>
        public static string? PropVal(this IEnumerable<UserGearPropertyValue> propertyValues, string key)
        {
            // Throws if the same key appears more than once; a missing key yields null.
            var property = propertyValues.SingleOrDefault(p => p.Key == key);
            return property?.Value;
        }

        /// <summary>
        /// Gets the value for the specified property key, converted to an int
        /// </summary>
        public static int? PropValAsInt(this IEnumerable<UserGearPropertyValue> propertyValues, string key)
        {
            var property = propertyValues.SingleOrDefault(p => p.Key == key);
            // A missing or non-numeric value yields null, e.g. "12" gives 12 and "12.5" gives
            // null.
            return int.TryParse(property?.Value, out var val) ? val : (int?)null;
        }

        /// <summary>
        /// Gets the value for the specified property key, converted to a decimal
        /// </summary>
        public static decimal? PropValAsDecimal(this IEnumerable<UserGearPropertyValue> propertyValues, string key)
        {
            var property = propertyValues.SingleOrDefault(p => p.Key == key);
            // Parsing follows the current culture, so "1,5" and "1.5" may read differently by
            // locale.
            return decimal.TryParse(property?.Value, out var val) ? val : (decimal?)null;
        }
    }
}
