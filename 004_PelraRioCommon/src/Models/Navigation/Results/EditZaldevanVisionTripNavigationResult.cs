/*
 * Returns an edited trip from navigation together with a DeleteTrip flag; both are set once in the
 * constructor and are read-only afterwards.
 */
using PelraRio.Common.Models.Domain;

namespace PelraRio.Common.Models.Navigation.Results
{
    public class EditZaldevanVisionTripNavigationResult
    {
        public ZaldevanVisionTrip Trip { get; private set; }
        public bool DeleteTrip { get; private set; }

        public EditZaldevanVisionTripNavigationResult(ZaldevanVisionTrip trip, bool deleteTrip)
        {
            Trip = trip;
            DeleteTrip = deleteTrip;
        }
    }
}
