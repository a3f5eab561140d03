/*
 * Returns the trip and a delete flag to the caller; both are fixed once constructed.
 */
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation.Results
{
    public class TripDetailsNavigationResult
    {
        public Trip Trip { get; private set; }
        public bool DeleteTrip { get; private set; }

        public TripDetailsNavigationResult(Trip trip, bool deleteTrip)
        {
            Trip = trip;
            DeleteTrip = deleteTrip;
        }
    }
}
