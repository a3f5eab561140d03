using System.Collections.Generic;
using PelraRio.Common.Models.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the DetectedTrips View
    /// </summary>
    public class ZaldevanVisionDetectedTripsBundle
    {
        /// <summary>
        /// Refer to <see cref="ZaldevanVisionCatch"/>
        /// </summary>
        public IEnumerable<ZaldevanVisionCatch> ZaldevanVisionCatches { get; private set; }

        /// <summary>
        /// Keeps the caller's sequence, so a lazy query is evaluated again by every consumer that
        /// enumerates it.
        /// </summary>
        public ZaldevanVisionDetectedTripsBundle(IEnumerable<ZaldevanVisionCatch> visionCatches)
        {
            ZaldevanVisionCatches = visionCatches;
        }
    }
}
