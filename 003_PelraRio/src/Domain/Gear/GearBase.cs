/*
 * Common base for catalog records, giving each an integer Id, a last-update time and an optional
 * Deleted timestamp.
 */
using System;

namespace PelraRio.Domain.Gear
{
    public abstract class GearBase
    {
        public int Id { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public DateTimeOffset? Deleted { get; set; }
    }
}
