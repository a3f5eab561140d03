/*
 * Plain mutable holder for four counts: waypoints, catches, species and trips, with no logic of
 * its own.
 */
using Xamarin.Essentials;
using PelraRio.LocalStorage.Models.UserGear;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public class UserGearStatistics
    {
        public int Waypoints { get; set; }
        public int Catches { get; set; }
        public int Species { get; set; }
        public int Trips { get; set; }
    }
}
