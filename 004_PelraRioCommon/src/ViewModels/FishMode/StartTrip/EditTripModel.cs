/*
 * Two immutable holders, each filled in its constructor: EditTripParams carries a trip id in, and
 * EditTripResult carries back whether the trip was deleted.
 */
namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class EditTripParams
    {
        public int TripId { get; }

        public EditTripParams(int tripId)
        {
            TripId = tripId;
        }
    }

    public class EditTripResult
    {
        public bool DidDeleteTrip { get; }

        public EditTripResult(bool didDeleteTrip)
        {
            DidDeleteTrip = didDeleteTrip;
        }
    }
}
