/*
 * Input for creating a pack: name, notes, ids of its waypoints, and two timestamps, LastUpdated
 * and Timestamp.
 */
using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Pack
{
    public class PackModelForCreate
    {
        public string Name { get; set; }
        public string Notes { get; set; }
        public List<long> WaypointIds { get; set; }
        public DateTimeOffset LastUpdated { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
