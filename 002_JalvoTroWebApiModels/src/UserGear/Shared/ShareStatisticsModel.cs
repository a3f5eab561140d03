using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.UserGear.Shared
{
    /// <summary>
    /// How often the user has shared catches, gear, trips and waypoints: in total and per brand id.
    /// </summary>
    public class ShareStatisticsModel
    {
        public int TotalCatchShares { get; set; }

        public int TotalGearShares { get; set; }

        public int TotalTripShares { get; set; }

        public int TotalWaypointShares { get; set; }

        public Dictionary<long, int> CatchSharesByBrand { get; set; }

        public Dictionary<long, int> GearSharesByBrand { get; set; }

        public Dictionary<long, int> TripSharesByBrand { get; set; }

        public Dictionary<long, int> WaypointSharesByBrand { get; set; }
    }
}
