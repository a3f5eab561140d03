/*
 * Groups photo catches into a trip and converts them into a domain Trip record. FirstCatch and
 * LastCatch order the catches by timestamp, and ToTrip uses them plus a time-ordered copy to
 * compute start, end, active time and the distance between successive catches. Device details come
 * from IPhoneInformationService, resolved through the MvvmCross container when ToTrip runs, so the
 * container must be set up by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Domain;
using MvvmCross;

namespace PelraRio.Common.Models.Domain
{
    public class ZaldevanVisionTrip
    {
        public string Name { get; set; }

        public DateTime Date { get; private set; }

        public IEnumerable<ZaldevanVisionCatch> Catches { get; set; }

        /// <summary>
        /// Null or empty Catches gives null; otherwise the earliest catch by TimeStamp, and
        /// LastCatch below gives the latest.
        /// </summary>
        public ZaldevanVisionCatch FirstCatch => Catches?.Any() == true ? Catches?.OrderBy(c => c.TimeStamp)?.First() : null;

        public ZaldevanVisionCatch LastCatch => Catches?.Any() == true ? Catches?.OrderBy(c => c.TimeStamp)?.Last() : null;

        public ZaldevanVisionTrip(DateTime date, IEnumerable<ZaldevanVisionCatch> catches, string name = null)
        {
            Date = date;
            Catches = catches;
            // Without a name, the date is formatted with the full month name, unpadded day and
            // four-digit year in the current culture.
            Name = name ?? Date.ToString("MMMM d, yyyy");
        }

        public Trip ToTrip() 
        {
            var orderedCatches = Catches?.OrderBy(c => c.TimeStamp)?.ToArray();
            var firstCatch = FirstCatch;
            var lastCatch = LastCatch;

            // No catches yields null rather than a Trip.
            if (firstCatch == null || lastCatch == null)
                return null;
            
            // Gather phone info for device specific data
            var phoneInformationService = Mvx.IoCProvider.Resolve<IPhoneInformationService>();
            var phoneInformation = phoneInformationService.GetPhoneInformation();

            // Adds the miles between each pair of consecutive catches in time order; for catches
            // A, B, C the total is A to B plus B to C, and a single catch gives 0.
            double distance = 0;
            var lastCatchOnTrip = firstCatch;
            for (var i = 1; i < orderedCatches.Length; i++)
            {
                var zaldevanVisionCatch = orderedCatches[i];

                distance += MappingUtilities.Distance(Convert.ToDouble(lastCatchOnTrip.GeoLocation.Latitude),
                                                      Convert.ToDouble(lastCatchOnTrip.GeoLocation.Longitude),
                                                      Convert.ToDouble(zaldevanVisionCatch.GeoLocation.Latitude),
                                                      Convert.ToDouble(zaldevanVisionCatch.GeoLocation.Longitude),
                                                      MappingUtilities.DistanceUnits.Miles);

                lastCatchOnTrip = zaldevanVisionCatch;
            }

            // Position and photo come from the first catch; ActiveTime is the span from first to
            // last catch, so it is zero for a single catch.
            var trip = new Trip
            {
                TripStart = firstCatch.TimeStamp,
                LastUpdated = DateTime.Now,
                OwnerId = LoginManager.UserId,
                Name = Name,
                Latitude = (decimal)firstCatch.GeoLocation.Latitude,
                Longitude = (decimal)firstCatch.GeoLocation.Longitude,
                Distance = distance,
                Platform = phoneInformation.Platform,
                OSVersion = phoneInformation.OSVersion,
                Carrier = phoneInformation.Carrier,
                AppVersion = phoneInformation.AppVersion,
                DeviceModel = phoneInformation.DeviceModel,
                ActiveTime = lastCatch.TimeStamp - firstCatch.TimeStamp,
                Notes = "Created with BackTrak",
                TripEnd = lastCatch.TimeStamp,
                CreatedByZaldevanVision = true,
                PhotoFileName = firstCatch.PhotoFileName
            };

            return trip;
        }
    }
}
