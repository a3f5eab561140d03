/*
 * Pack record in the V2 namespace, built on LocatableModelBase: Guid id and author id, name,
 * notes, waypoint ids as an array, last-updated and created times, and a nullable deletion time.
 */
using System;

namespace JalvoTro.Web.Api.Models.Pack.V2
{
    public class PackModel : LocatableModelBase
    {
        public Guid Id { get; set; }

        public Guid AuthorId { get; set; }

        public string Name { get; set; }

        public string Notes { get; set; }

        public long[] WaypointIds { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset? Deleted { get; set; }
    }
}
