/*
 * Holds a trip's logged data: identity and sync fields, position, start and end times, distance,
 * notes, owner and permissions, and the device and app details it was recorded with. The methods
 * used and the participant ids live in private lists. Callers reach them only through the
 * TripMethods and Participants properties, so they read and replace each set as a whole instead of
 * editing the lists in place.
 */
using System;
using System.Collections.Generic;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Geography;

namespace PelraRio.Domain
{
    public class Trip : DomainBase, ITripForLogbook
    {
        /// <summary>
        /// Backing lists for TripMethods and Participants are readonly, so each keeps one instance
        /// and only its contents change.
        /// </summary>
        private readonly List<Method>  _tripMethods  = new List<Method>();
        private readonly List<Guid>    _participants = new List<Guid>();

        public long? ServerId { get; set; }
        public string Name { get; set; }
        public decimal? Longitude { get; set; }
        public decimal? Latitude { get; set; }
        public string PhotoFileName { get; set; }
        public DateTimeOffset TripStart { get; set; }
        public DateTimeOffset? TripEnd { get; set; }
        public TimeSpan? ActiveTime { get; set; }
        public double? Distance { get; set; }
        public string Notes { get; set; }
        public string OwnerId { get; set; }
        public Permissions Permissions { get; set; }
        public string WaterSourceName { get; set; }
        public string Platform { get; set; }
        public string OSVersion { get; set; }
        public string Carrier { get; set; }
        public string AppVersion { get; set; }
        public string DeviceModel { get; set; }
        public bool? LocationAlwaysAllowed { get; set; }
        public string PermaLinkId { get; set; }
        public bool? CreatedByZaldevanVision { get; set; }
        public TripMode? TripMode { get; set; }
        
        public IEnumerable<Method> TripMethods
        {
            get { return _tripMethods.SafeToArray(); }
            // Clears first and then refills, so assigning replaces the whole set rather than
            // appending to it.
            set
            {
                _tripMethods.Clear();
                _tripMethods.AddRange(value.SafeToArray());
            }
        }

        public bool? IsFullySynced { get; set; }
        public BodyOfWater BodyOfWater { get; set; }
        
        public IEnumerable<Guid> Participants
        {
            get { return _participants.SafeToArray(); }
            set
            {
                _participants.Clear();
                _participants.AddRange(value.SafeToArray());
            }
        }
    }
}
