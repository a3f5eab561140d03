/*
 * Defines two messenger payloads over local-storage trips: one for saved trips and one for fully
 * synced trips. Both store the sequence reference without materializing it, so a deferred query
 * runs again each time a subscriber enumerates it.
 */
using PelraRio.LocalStorage.Models.Trips;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;

namespace PelraRio.Common.Models.Messages
{
    public class TripsSavedMessage : MvxMessage
    {
        public IEnumerable<Trip> SavedTrips { get; private set; }

        public TripsSavedMessage(object sender, IEnumerable<Trip> tripsSaved) : base(sender)
        {
            SavedTrips = tripsSaved;
        }
    }

    public class TripsFullySyncedMessage : MvxMessage
    {
        public IEnumerable<Trip> FullySyncedTrips { get; private set; }
        public TripsFullySyncedMessage(object sender, IEnumerable<Trip> trips) : base(sender)
        {
            FullySyncedTrips = trips;
        }
    }
}
