using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelraRio.Common.Extensions;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Geography;
using PelraRio.LocalStorage.Models.Trips;

namespace PelraRio.Common.Services.Data
{
    public static class TripDataExtensions
    {
        public static Trip ToData(this Domain.Trip domainTrip)
        {
            if (domainTrip == null) return null;

            // ActiveTime is stored as whole seconds, because the cast truncates the fraction. For
            // example, 90.7 seconds is stored as 90.
            Trip dataTrip = new()
            {
                ActiveTime = ((long?)domainTrip.ActiveTime?.TotalSeconds),
                Deleted = domainTrip.Deleted?.Ticks,
                DeletedDto = domainTrip.Deleted?.ToString(CultureInfo.InvariantCulture),
                Distance = domainTrip.Distance,
                LastUpdated = domainTrip.LastUpdated.Ticks,
                LastUpdatedDto = domainTrip.LastUpdated.ToStringWithMs(),
                Latitude = domainTrip.Latitude,
                Longitude = domainTrip.Longitude,
                Name = domainTrip.Name,
                Notes = domainTrip.Notes,
                OwnerId = domainTrip.OwnerId,
                PhotoFileName = domainTrip.PhotoFileName,
                TripEnd = domainTrip.TripEnd?.Ticks,
                TripEndDto = domainTrip.TripEnd?.ToString(CultureInfo.InvariantCulture),
                TripStart = domainTrip.TripStart.Ticks,
                TripStartDto = domainTrip.TripStart.ToString(CultureInfo.InvariantCulture),
                Permissions = domainTrip.Permissions,
                WaterSourceName = domainTrip.WaterSourceName,
                Platform = domainTrip.Platform,
                OSVersion = domainTrip.OSVersion,
                Carrier = domainTrip.Carrier,
                AppVersion = domainTrip.AppVersion,
                DeviceModel = domainTrip.DeviceModel,
                LocationAlwaysAllowed = domainTrip.LocationAlwaysAllowed,
                PermaLinkId = domainTrip.PermaLinkId,
                CreatedByZaldevanVision = domainTrip.CreatedByZaldevanVision,
                ServerId = domainTrip.ServerId,
                TripMode = (int?)domainTrip.TripMode
            };

            // A body of water with an id is stored by reference. One without an id keeps only its
            // name as a custom body of water, and its other fields are not stored.
            if (domainTrip.BodyOfWater != null)
            {
                if (domainTrip.BodyOfWater.Id != null)
                {
                    dataTrip.BodyOfWaterId = domainTrip.BodyOfWater.Id!.Value;
                }
                else
                {
                    dataTrip.CustomBodyOfWater = domainTrip.BodyOfWater.Name;
                }
            }

            // Id is set only when the domain trip already has one.
            if (domainTrip.Id != null)
            {
                dataTrip.Id = domainTrip.Id.Value;
            }

            return dataTrip;
        }

        public static Domain.Trip ToDomain(this Trip dataTrip, IEnumerable<TripParticipant> dataTripParticipants = null, 
            IEnumerable<Domain.Method> domainMethods = null, BodyOfWater bodyOfWater = null)
        {
            if (dataTrip == null) return null;

            TimeSpan? duration = null;
            // Values beyond the largest TimeSpan are clamped to TimeSpan.MaxValue. This is needed
            // because TimeSpan.FromSeconds throws an OverflowException for them.
            if (dataTrip.ActiveTime != null && dataTrip.ActiveTime > TimeSpan.MaxValue.TotalSeconds)
            {
                duration = TimeSpan.MaxValue;
            }
            else if (dataTrip.ActiveTime != null)
            {
                duration = TimeSpan.FromSeconds((double)dataTrip.ActiveTime);
            }

            // Deleted, TripEnd and TripStart come from their string fields. TripStart is parsed
            // with DateTimeOffset.Parse, which throws if that string is null or malformed.
            var domainTrip = new Domain.Trip
            {
                Id = (int)dataTrip.Id,
                ActiveTime = duration,
                Deleted = dataTrip.DeletedDto.ToNullableDto(),
                Distance = dataTrip.Distance,
                LastUpdated = dataTrip.LastUpdated.ToDtoWithOffsetFromDto(dataTrip.LastUpdatedDto),
                Latitude = dataTrip.Latitude,
                Longitude = dataTrip.Longitude,
                Name = dataTrip.Name,
                Notes = dataTrip.Notes,
                OwnerId = dataTrip.OwnerId,
                PhotoFileName = dataTrip.PhotoFileName,
                TripEnd = dataTrip.TripEndDto.ToNullableDto(),
                TripStart = DateTimeOffset.Parse(dataTrip.TripStartDto, CultureInfo.InvariantCulture),
                Permissions = dataTrip.Permissions,
                WaterSourceName = dataTrip.WaterSourceName,
                Platform = dataTrip.Platform,
                OSVersion = dataTrip.OSVersion,
                Carrier = dataTrip.Carrier,
                AppVersion = dataTrip.AppVersion,
                DeviceModel = dataTrip.DeviceModel,
                LocationAlwaysAllowed = dataTrip.LocationAlwaysAllowed,
                PermaLinkId = dataTrip.PermaLinkId,
                CreatedByZaldevanVision = dataTrip.CreatedByZaldevanVision,
                ServerId = dataTrip.ServerId,
                TripMode = (JalvoTro.Shared.Enums.TripMode?)dataTrip.TripMode,
                IsFullySynced = dataTrip.IsFullySynced
            };

            // Participants are assigned only when the supplied sequence has elements. Otherwise
            // the domain trip keeps its default value.
            if (dataTripParticipants.SafeToArray().Any())
            {
                domainTrip.Participants = dataTripParticipants.Select(p => new Guid(p.UserId)).ToArray();
            }

            if (domainMethods.SafeToArray().Any())
            {
                domainTrip.TripMethods = domainMethods.SafeToArray();
            }

            // A custom name takes precedence over the supplied body of water record, mirroring how
            // ToData stores one or the other.
            if (!string.IsNullOrWhiteSpace(dataTrip.CustomBodyOfWater))
            {
                domainTrip.BodyOfWater = new Domain.Geography.BodyOfWater(){Name = dataTrip.CustomBodyOfWater};
            } else if (bodyOfWater != null)
            {
                domainTrip.BodyOfWater = bodyOfWater.ToDomain();
            }
            return domainTrip;
        }

        public static Domain.Geography.BodyOfWater ToDomain(this BodyOfWater dataBodyOfWater)
        {
            if (dataBodyOfWater == null) return null;

            var domainBodyOfWater = new Domain.Geography.BodyOfWater()
            {
                Id = dataBodyOfWater.Id,
                Name = dataBodyOfWater.Name,
                ImageUrl = dataBodyOfWater.ImageUrl,
                Longitude = dataBodyOfWater.Longitude,
                Latitude = dataBodyOfWater.Latitude,
            };

            return domainBodyOfWater;
        }
        
        /// <summary>
        /// dataMethods must contain exactly one entry for this method id. Single throws when there
        /// is none or more than one.
        /// </summary>
        public static Domain.Method ToDomain(this TripMethod dataMethod, IEnumerable<PelraRio.LocalStorage.Models.Method> dataMethods)
        {
            if (dataMethod == null) return null;
            
            var dataMethodDetail = dataMethods.Single(m => m.MethodId == dataMethod.MethodId);

            var domainMethod = new Domain.Method
            {
                Id = dataMethod.MethodId,
                Name = dataMethodDetail.MethodName
            };

            return domainMethod;
        }

        public static Domain.Cast ToDomain(this TripCast dataCast)
        {
            if (dataCast == null) return null;

            // The timestamp is parsed from its string form, so the stored ticks are ignored here.
            var domainCast = new Domain.Cast()
            {
                Id = (int)dataCast.Id,
                TripId = dataCast.TripId,
                Longitude = dataCast.Longitude,
                Latitude = dataCast.Latitude,
                MethodId = dataCast.MethodId,
                Timestamp = DateTimeOffset.Parse(dataCast.TimestampDto, CultureInfo.InvariantCulture)
            };

            return domainCast;
        }

        public static TripCast ToData(this Domain.Cast domainCast)
        {
            if (domainCast == null) return null;

            // Id is not copied, so the returned record has no id from the domain cast.
            var dataCast = new TripCast()
            {
                Latitude = domainCast.Latitude,
                Longitude = domainCast.Longitude,
                MethodId = domainCast.MethodId,
                Timestamp = domainCast.Timestamp.Ticks,
                TimestampDto = domainCast.Timestamp.ToString(CultureInfo.InvariantCulture),
                TripId = domainCast.TripId,
            };

            return dataCast;
        }
        
        public static Domain.PathPoint ToDomain(this TripPathPoint dataPathPoint)
        {
            if (dataPathPoint == null) return null;

            var domainPathPoint = new Domain.PathPoint
            {
                Id = (int)dataPathPoint.Id,
                TripId = dataPathPoint.TripId,
                Latitude = dataPathPoint.Latitude,
                Longitude = dataPathPoint.Longitude,
                PointType = dataPathPoint.PointType,
                Timestamp = DateTimeOffset.Parse(dataPathPoint.TimestampDto, CultureInfo.InvariantCulture),
            };

            return domainPathPoint;
        }

        public static TripPathPoint ToData(this Domain.PathPoint domainPathPoint)
        {
            if (domainPathPoint == null) return null;

            var dataPathPoint = new TripPathPoint
            {
                TripId = domainPathPoint.TripId,
                Latitude = domainPathPoint.Latitude,
                Longitude = domainPathPoint.Longitude,
                PointType = domainPathPoint.PointType,
                Timestamp = domainPathPoint.Timestamp.Ticks,
                TimestampDto = domainPathPoint.Timestamp.ToString(CultureInfo.InvariantCulture),
            };
            
            // Id is copied only when the domain point has one.
            if(domainPathPoint.Id != null) {
                dataPathPoint.Id = domainPathPoint.Id.Value;
            }

            return dataPathPoint;
        }

        public static TripTimeTracking ToData(this Domain.TripTimeTrack domainTimeTrack)
        {
            if (domainTimeTrack == null) return null;

            // Duration is stored as whole seconds, truncated the same way as the trip's
            // ActiveTime.
            var dataTimeTrack = new TripTimeTracking
            {
                TripId = domainTimeTrack.TripId,
                EventTime = domainTimeTrack.EventTime.Ticks,
                EventTimeDto = domainTimeTrack.EventTime.ToString(CultureInfo.InvariantCulture),
                Duration = (long?)domainTimeTrack.Duration?.TotalSeconds,
                TripEventType = domainTimeTrack.TripEventType,
                ConnectionType = domainTimeTrack.ConnectionType,
                IsConnected = domainTimeTrack.IsConnected,
                DeviceId = domainTimeTrack.DeviceId,
            };
            
            if(domainTimeTrack.Id != null) {
                dataTimeTrack.Id = domainTimeTrack.Id.Value;
            }

            return dataTimeTrack;
        }

        /// <summary>
        /// Builds a partial Domain.Trip holding only the fields the logbook interface exposes. All
        /// other trip fields keep their defaults.
        /// </summary>
        public static Domain.ITripForLogbook ToTripForLogbook(this ITripForLogbook dataTrip)
        {
            if (dataTrip == null) return null;
            
            var logBookTrip = new Domain.Trip
            {
                Id = dataTrip.Id,
                Name = dataTrip.Name,
                PhotoFileName = dataTrip.PhotoFileName,
                TripStart = DateTimeOffset.Parse(dataTrip.TripStartDto, CultureInfo.InvariantCulture),
                TripMode = (JalvoTro.Shared.Enums.TripMode?)dataTrip.TripMode
            };
            return logBookTrip;
        }
    }
}
