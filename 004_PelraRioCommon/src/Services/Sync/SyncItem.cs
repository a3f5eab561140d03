/*
 * An immutable record of one item to sync: its type, its integer ID and, optionally, its trip.
 */
using System;

namespace PelraRio.Common.Services.Sync
{
    public class SyncItem
    {
        public Type Type { get; }
        public int Id { get; }
        public long? TripId { get; }

        public SyncItem(Type type, int id, long? tripId = null)
        {
            Type = type;
            Id = id;
            TripId = tripId;
        }
    }
}
