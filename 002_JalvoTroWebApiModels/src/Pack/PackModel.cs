using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Pack
{
    /// <summary>
    /// Packs allow users to have a convenient way to save a subset of their catches and easily
    /// apply actions to them (such as share, delete, print, etc).
    /// </summary>
    public class PackModel : LocatableModelBase
    {
        /// <summary>
        /// Primary key to the pack instance.
        /// </summary>
        public Guid Id { get; set; }
        
        /// <summary>
        /// Our UserIdentity reference
        /// </summary>
        public Guid OwnerId { get; set; }

        /// <summary>
        /// Name of the pack - this is provided by the user
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the pack - this is provided by the user
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Catches in the pack, stored as waypoint ids; null and empty are separate values, and
        /// duplicates are not prevented here.
        /// </summary>
        public List<long> WaypointIds { get; set; }

        /// <summary>
        /// Gets or sets the last updated date for the pack - this will be an ISO-8601 UTC-ZULU encoded (even if local)
        /// DateTime value representing when this instance was last updated.
        /// </summary>
        public DateTimeOffset LastUpdated { get; set; }
        
        /// <summary>
        /// Gets or sets the device timestamp - this will be an ISO-8601 UTC-ZULU encoded (even if local)
        /// DateTime value representing when this entity was first created on the device and corresponds to the
        /// author's possible 'LocalTime'.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }
        
    }
}
