using System;
using System.Linq;
using PelraRio.Domain;
using DataCatch = PelraRio.LocalStorage.Models.Catch;
using DataWaypoint = PelraRio.LocalStorage.Models.Waypoint;
using Domain = PelraRio.Domain;
using DataSpecies = PelraRio.LocalStorage.Models.Species;
using DataSubSpecies = PelraRio.LocalStorage.Models.SubSpecies;
using System.Globalization;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.Domain.UserGear;
using Newtonsoft.Json;
using PelraRio.Common.Extensions;

namespace PelraRio.Common.Services.Data
{
	public static class DataExtensions
	{       
        /// <summary>
        /// The parent species is passed in separately, and only its Id and Name are copied into a
        /// new nested domain Species.
        /// </summary>
        public static PelraRio.Domain.SubSpecies ToDomain(this DataSubSpecies dataSubSpecies, DataSpecies dataSpecies)
        {
            if (dataSubSpecies is null)
                return null;

            // This check comes after the sub-species check, so a null sub-species with a null
            // species still returns null rather than throwing.
            if (dataSpecies is null)
                throw new ArgumentNullException("dataSpecies", "Species must be supplied");
                        
            // WaterType is converted by a numeric enum cast, so the data and domain enums must
            // keep matching underlying values.
            var subSpecies = new PelraRio.Domain.SubSpecies
            {
                Id = dataSubSpecies.Id,
                Name = dataSubSpecies.Name,
                WaterType = (PelraRio.Domain.WaterType)dataSubSpecies.WaterType,
                                
                Species = new Domain.Species
                {
                    Id = dataSpecies.Id,
                    Name = dataSpecies.Name
                }
            };

            return subSpecies;
        }

        public static PelraRio.LocalStorage.Models.Waypoint ToData(this PelraRio.Domain.Waypoint domainWaypoint)
        {
            if (domainWaypoint is null)
                return null;

            var waypoint = new PelraRio.LocalStorage.Models.Waypoint
            {
                Latitude = domainWaypoint.Latitude,
                Longitude = domainWaypoint.Longitude,
                Notes = domainWaypoint.Notes,
                PhotoFileName = domainWaypoint.PhotoFileName,
                WaypointType = domainWaypoint.WaypointType,
                Timestamp = domainWaypoint.Timestamp.Ticks,
                TimestampDto = domainWaypoint.Timestamp.ToString(CultureInfo.InvariantCulture),
                Pinned = domainWaypoint.Pinned,
                TripId = domainWaypoint.TripId,
                WeatherConditionId = domainWaypoint.WeatherConditions?.Id,
                Deleted = domainWaypoint.Deleted?.Ticks,
                DeletedDto = domainWaypoint.Deleted?.ToString(CultureInfo.InvariantCulture),
                LastUpdated = domainWaypoint.LastUpdated.Ticks,
                LastUpdatedDto = domainWaypoint.LastUpdated.ToStringWithMs(),
                PermaLinkId = domainWaypoint.PermaLinkId,
                WaypointSource = domainWaypoint.WaypointSource,
                SourceDeviceId = domainWaypoint.SourceDeviceId,
                OwnerId = domainWaypoint.OwnerId
            };

            // A domain waypoint without an Id leaves the data model's Id at whatever value the
            // storage model starts with.
            if (domainWaypoint.Id.HasValue)
                waypoint.Id = domainWaypoint.Id.Value;
                        
            return waypoint;
        }
        
        /// <summary>
        /// Times are rebuilt from the Dto strings, not from the tick columns. DateTimeOffset.Parse
        /// throws when TimestampDto is null or unparseable, so such a row cannot be converted here.
        /// A null PhotoFileName becomes an empty string.
        /// </summary>
        public static PelraRio.Domain.Waypoint ToDomain(this PelraRio.LocalStorage.Models.Waypoint dataWaypoint,
                                                         PelraRio.LocalStorage.Models.UserGear.UserGearReference[] userGearReferences = null)
        {
            if (dataWaypoint is null)
                return null;

            var waypoint = new PelraRio.Domain.Waypoint
                           {
                               Id = dataWaypoint.Id,
                               Latitude = dataWaypoint.Latitude,
                               Longitude = dataWaypoint.Longitude,
                               Notes = dataWaypoint.Notes,
                               PhotoFileName = dataWaypoint.PhotoFileName ?? String.Empty,
                               WaypointType = dataWaypoint.WaypointType,
                               Timestamp = DateTimeOffset.Parse(dataWaypoint.TimestampDto, CultureInfo.InvariantCulture),
                               Pinned = dataWaypoint.Pinned,
                               TripId = dataWaypoint.TripId,
                               Deleted = dataWaypoint.DeletedDto.ToNullableDto(),
                               LastUpdated = dataWaypoint.LastUpdated.ToDtoWithOffsetFromDto(dataWaypoint.LastUpdatedDto),
                               PermaLinkId = dataWaypoint.PermaLinkId,
                               WaypointSource = dataWaypoint.WaypointSource,
                               SourceDeviceId = dataWaypoint.SourceDeviceId,
                               OwnerId = dataWaypoint.OwnerId,
                               GearSnapshot = new PelraRio.Domain.UserGear.GearSnapshot()
                           };

            // A GearSnapshot is created for every waypoint, but AllGear is filled only when
            // references are passed in. Each reference is copied to a new domain reference holding
            // just Id and Type.
            if (userGearReferences != null)
            {
                waypoint.GearSnapshot.AllGear = userGearReferences
                                               .Select(g => new PelraRio.Domain.UserGear.UserGearReference
                                                            {
                                                                Id = g.Id,
                                                                Type = g.Type
                                                            })
                                               .ToList();
            }

            return waypoint;
        }

        public static PelraRio.Domain.IWaypointForDrawing ToWaypointForDrawing(this PelraRio.LocalStorage.Models.IWaypointForDrawing dataWaypoint)
        {
            if (dataWaypoint is null)
                return null;

            var drawable = new PelraRio.Domain.Waypoint
                           {
                               Id = dataWaypoint.Id,
                               Latitude = dataWaypoint.Latitude,
                               Longitude = dataWaypoint.Longitude,
                               Pinned = dataWaypoint.Pinned,
                               WaypointType = dataWaypoint.WaypointType,
                               PhotoFileName = dataWaypoint.PhotoFileName,
                               Timestamp = DateTimeOffset.Parse(dataWaypoint.TimestampDto, CultureInfo.InvariantCulture)
                           };

            return drawable;
        }
    }
}
