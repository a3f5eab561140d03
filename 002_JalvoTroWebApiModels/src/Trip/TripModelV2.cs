/*
 * Extends the trip model with an optional joint trip id, device and app details and a permalink,
 * the same device fields TripModelForCreate accepts.
 */
using System;

namespace JalvoTro.Web.Api.Models.Trip
{
    public class TripModelV2 : TripModel
    {
        public Guid? JointTripId { get; set; }

        [System.Obsolete]
        public bool IsPublic { get; set; }

        public string Platform { get; set; }

        public string OSVersion { get; set; }

        public string Carrier { get; set; }

        public string AppVersion { get; set; }

        public string DeviceModel { get; set; }

        public string Permalink { get; set; }
    }
}
