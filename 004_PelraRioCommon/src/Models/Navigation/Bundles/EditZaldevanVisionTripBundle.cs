using PelraRio.Common.Models.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the EditZaldevanVisionTrip View
    /// </summary>
    public class EditZaldevanVisionTripBundle
    {
        /// <summary>
        /// Refer to <see cref="ZaldevanVisionTrip"/>
        /// </summary>
        public ZaldevanVisionTrip Trip { get; private set; }

        /// <summary>
        /// Holds the trip reference itself, so edits made on the screen are visible to the caller.
        /// </summary>
        public EditZaldevanVisionTripBundle(ZaldevanVisionTrip trip)
        {
            Trip = trip;
        }
    }
}
