/*
 * One user's link to a pack: its own id, a string user id with user details, the pack id, an
 * ownership flag, name and notes, several timestamps, counts of waypoints, catches and photos, and
 * a latitude and longitude.
 */
using System;

namespace JalvoTro.Web.Api.Models.Pack
{
    public class UserPackModel
    {
        public Guid Id { get; set; }

        public string UserId { get; set; }

        public UserModelForShare User { get; set; }

        public Guid PackId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public bool IsOwner { get; set; }

        public string Name { get; set; }

        public string Notes { get; set; }

        public DateTimeOffset RowChanged { get; set; }
        
        public DateTimeOffset LastUpdated { get; set; }

        public int WaypointCount { get; set; }
        
        public int CatchCount { get; set; }

        public int PhotoCount { get; set; }

        public double Latitude { get; set; }
        
        public double Longitude { get; set; }

    }
}
