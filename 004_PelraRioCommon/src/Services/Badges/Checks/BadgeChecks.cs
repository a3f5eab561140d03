/*
 * Groups badge checks into named sets and resolves each check from the MvvmCross IoC container
 * lazily, as the sequence is enumerated, so every enumeration resolves the checks again. The
 * larger sets are built by combining smaller ones with Union.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross;

namespace PelraRio.Common.Services.Badges.Checks
{
    public static class BadgeChecks
    {
        public static IEnumerable<IBadgeCheck> TripBadgeChecks()
        {
            yield return Mvx.IoCProvider.Resolve<NumberOfTripsCheck>();
            yield return Mvx.IoCProvider.Resolve<NumberOfTripsByFootCheck>();
            yield return Mvx.IoCProvider.Resolve<NumberOfTripsByMotorCheck>();
            yield return Mvx.IoCProvider.Resolve<NumberOfTripsByPaddleCheck>();
        }
        public static IEnumerable<IBadgeCheck> CatchChecks()
        {
            yield return Mvx.IoCProvider.Resolve<NumberOfCatchesCheck>();
            yield return Mvx.IoCProvider.Resolve<NumberOfSpeciesCheck>();
            // The waypoint checks also count as catch checks, so anyone enumerating CatchChecks
            // runs TimesGearUsedCheck as well.
            foreach (var waypointCheck in WaypointChecks())
                yield return waypointCheck;
        }

        public static IEnumerable<IBadgeCheck> WaypointChecks()
        {
            yield return Mvx.IoCProvider.Resolve<TimesGearUsedCheck>();
        }
        public static IEnumerable<IBadgeCheck> ShareChecks()
        {
            yield return Mvx.IoCProvider.Resolve<CatchSharesCheck>();
            yield return Mvx.IoCProvider.Resolve<GearSharesCheck>();
            yield return Mvx.IoCProvider.Resolve<TripSharesCheck>();
            yield return Mvx.IoCProvider.Resolve<WaypointSharesCheck>();
        }
        
        public static IEnumerable<IBadgeCheck> TripEndBadgeChecks() => TripBadgeChecks().Union(CatchChecks());

        /// <summary>
        /// CatchChecks appears twice here. Union drops a repeat only when the resolved instances
        /// compare equal, which depends on how the container hands out instances.
        /// </summary>
        public static IEnumerable<IBadgeCheck> AllBadgeChecks() => TripEndBadgeChecks().Union(CatchChecks()).Union(ShareChecks());
    }
}
