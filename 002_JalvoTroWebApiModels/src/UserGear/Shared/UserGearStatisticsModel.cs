using System;

namespace JalvoTro.Web.Api.Models.UserGear.Shared
{
    /// <summary>
    /// What the owner did with one piece of gear; Time and DistanceMiles are filled for vessels.
    /// </summary>
    public class UserGearStatisticsModel
    {
        public int Trips { get; set; }

        public int Waypoints { get; set; }

        public int Catches { get; set; }

        public int Species { get; set; }

        public TimeSpan Time { get; set; }

        public double DistanceMiles { get; set; }
    }
}
