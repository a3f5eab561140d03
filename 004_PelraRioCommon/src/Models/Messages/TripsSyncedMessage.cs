/*
 * Sync result message: new trips go to the TripsSavedMessage base, and updated and deleted trips
 * are added here, all as local storage Trip records.
 */
using System.Collections.Generic;
using PelraRio.LocalStorage.Models.Trips;

namespace PelraRio.Common.Models.Messages
{
    public class TripsSyncedMessage : TripsSavedMessage
    {
        public IEnumerable<Trip> UpdatedTrips { get; private set; }

        public IEnumerable<Trip> DeletedTrips { get; private set; }

        public TripsSyncedMessage(object sender, IEnumerable<Trip> newTrips, IEnumerable<Trip> updatedTrips, IEnumerable<Trip> deletedTrips)
            : base(sender, newTrips)
        {
            DeletedTrips = deletedTrips;
            UpdatedTrips = updatedTrips;
        }
    }
}
