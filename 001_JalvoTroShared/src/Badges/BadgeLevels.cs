/*
 * Holds a fixed table of level thresholds and level names for each badge type and answers two
 * lookups over them. Levels returns a type's thresholds as a new ascending list, and LevelName
 * returns the name stored for one exact threshold. The tables are built once in static
 * initializers and are only read afterwards. The values from Levels are exactly the keys LevelName
 * accepts, and a count that falls between two thresholds has no name of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalvoTro.Shared.Badges
{
    static public class BadgeLevels
    {
        /// <summary>
        /// Thresholds of the total catch count mapped to level names, so 100 maps to "Semi-Pro".
        /// Every table in this class has the same shape: integer keys written in ascending order
        /// starting at 1, each a level boundary, and each value the name LevelName returns for
        /// exactly that key.
        /// </summary>
        static readonly IReadOnlyDictionary<int, string> _totalCatchesNames =
            new Dictionary<int, string>
            {
                { 1, "Beginner's Luck" },
                { 5, "Rookie" },
                { 10, "Well-Rounded" },
                { 100, "Semi-Pro" },
                { 250, "Hammer \U0001F528"},
                { 1000, "Expert" },
                { 2500, "Elite" },
                { 5000, "Master" }
            };

        /// <summary>
        /// Shared-catch thresholds. This table and the next seven all use the same six steps, 1, 2,
        /// 5, 10, 25 and 50, so only the names differ between them.
        /// </summary>
        static readonly IReadOnlyDictionary<int, string> _totalSharedCatchesNames =
            new Dictionary<int, string>
            {
                { 1, "Nice Catch" },
                { 2, "Small Fry" },
                { 5, "5 Fish Limit" },
                { 10, "Full Livewell" },
                { 25, "Lunker Chaser" },
                { 50, "No Fish Left Behind" }
            };

        static readonly IReadOnlyDictionary<int, string> _totalSharedTripsNames =
            new Dictionary<int, string>
            {
                { 1, "Hand Shaker" },
                { 2, "Bragger" },
                { 5, "Sharer" },
                { 10, "Social Guru" },
                { 25, "I Have Friends" },
                { 50, "Networker" }
            };

        static readonly IReadOnlyDictionary<int, string> _totalSharedGearNames =
            new Dictionary<int, string>
            {
                { 1, "Testing the Water" },
                { 2, "The Gear Guy" },
                { 5, "Show Off" },
                { 10, "Gear Coach" },
                { 25, "Tackle Shop" },
                { 50, "Gear Connoisseur" }
            };

        static readonly IReadOnlyDictionary<int, string> _totalSharedWaypointsNames =
            new Dictionary<int, string>
            {
                { 1, "Send Off" },
                { 2, "Mapper" },
                { 5, "Spotter" },
                { 10, "Navigator" },
                { 25, "Angler Management" },
                { 50, "Shot Caller" }
            };

        static readonly IReadOnlyDictionary<int, string> _totalSpeciesCaughtNames =
            new Dictionary<int, string>
            {
                { 1, "Novice" },
                { 2, "Multi-Species Angler" },
                { 5, "Master Caster" },
                { 10, "Clutch Catcher" },
                { 25, "Gotta Log 'Em All" },
                { 50, "No Fish is Safe" }
            };

        /// <summary>
        /// The motor, paddle and on-foot tables all name their first level "Starter", so that name
        /// alone does not tell which trip mode it belongs to.
        /// </summary>
        static readonly IReadOnlyDictionary<int, string> _totalTripsByMotorNames =
            new Dictionary<int, string>
            {
                { 1, "Starter" },
                { 2, "Throttle Down" },
                { 5, "Breakin' 'Er In" },
                { 10, "Motor Boatin'" },
                { 25, "Run & Gun" },
                { 50, "Motor Head" }
            };

        static readonly IReadOnlyDictionary<int, string> _totalTripsByPaddleNames =
            new Dictionary<int, string>
            {
                { 1, "Starter" },
                { 2, "Go With The Wind" },
                { 5, "I Hear Banjos" },
                { 10, "Paddler" },
                { 25, "Strong Arms" },
                { 50, "Adventurer" }
            };

        static readonly IReadOnlyDictionary<int, string> _totalTripsOnFootNames =
            new Dictionary<int, string>
            {
                { 1, "Starter" },
                { 2, "Don't Step There" },
                { 5, "Sh*% Kicker" },
                { 10, "Bank Beater" },
                { 25, "Wanderer" },
                { 50, "Big Foot" }
            };

        /// <summary>
        /// Trip-count thresholds climb more steeply, from 1 to 1000 over six levels.
        /// </summary>
        static readonly IReadOnlyDictionary<int, string> _totalTripsNames =
            new Dictionary<int, string>
            {
                { 1, "Just Gettin' Started" },
                { 10, "Fishing Trip Fiend" },
                { 50, "Avid Angler" },
                { 100, "Eat. Sleep. Fish." },
                { 250, "Do You Even Fish, Bro?" },
                { 1000, "Divorced" }
            };

        /// <summary>
        /// Gear-used thresholds run from 1 to 2500 over seven levels; "Tackle Shop" at 1000 here is
        /// also the name of level 25 in the shared-gear table.
        /// </summary>
        static readonly IReadOnlyDictionary<int, string> _totalGearUsedNames =
            new Dictionary<int, string>
        {
            { 1, "Beginner" },
            { 10, "The Hooker" },
            { 50, "Gear Head" },
            { 100, "Gear Nut" },
            { 250, "Gear Junkie" },
            { 1000, "Tackle Shop" },
            { 2500, "Broke" }
        };

        /// <summary>
        /// Returns the chosen table's keys sorted ascending, as a fresh list on every call; sorting
        /// here means the order does not depend on how the dictionary enumerates. For TotalCatches
        /// the result is 1, 5, 10, 100, 250, 1000, 2500, 5000. A BadgeType value with no table,
        /// such as the integer 11 cast to BadgeType, throws ArgumentException.
        /// </summary>
        static public IReadOnlyList<int> Levels(BadgeType badgeType)
        {
            return
                badgeType switch
                {
                    BadgeType.TotalCatches => _totalCatchesNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalSharedCatches => _totalSharedCatchesNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalSharedTrips => _totalSharedTripsNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalGearUsed => _totalGearUsedNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalSharedGear => _totalSharedGearNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalSharedWaypoints => _totalSharedWaypointsNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalSpeciesCaught => _totalSpeciesCaughtNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalTripsByMotor => _totalTripsByMotorNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalTripsByPaddle => _totalTripsByPaddleNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalTripsOnFoot => _totalTripsOnFootNames.Keys.OrderBy(k => k).ToList(),
                    BadgeType.TotalTrips => _totalTripsNames.Keys.OrderBy(k => k).ToList(),
                    _ => throw new ArgumentException(nameof(badgeType))
                };
        }

        /// <summary>
        /// Looks up the exact threshold in the chosen table and never rounds down to the nearest
        /// level. LevelName(TotalCatches, 100) gives "Semi-Pro", while LevelName(TotalCatches, 150)
        /// finds no key and gives an empty string.
        /// </summary>
        static public string LevelName(BadgeType badgeType, int level)
        {
            // The indexer throws KeyNotFoundException for a level that is not a key, and the
            // default arm throws ArgumentException for an unknown type. The catch below turns both
            // into an empty string, so this method does not throw in either case.
            try
            {
                return
                    badgeType switch
                    {
                        /*
                         * these CAN be null if server database schema has not been 
                         * properly updated - handle it.
                         */
                        BadgeType.TotalCatches => _totalCatchesNames[level],
                        BadgeType.TotalSharedCatches => _totalSharedCatchesNames[level],
                        BadgeType.TotalSharedTrips => _totalSharedTripsNames[level],
                        BadgeType.TotalGearUsed => _totalGearUsedNames[level],
                        BadgeType.TotalSharedGear => _totalSharedGearNames[level],
                        BadgeType.TotalSharedWaypoints => _totalSharedWaypointsNames[level],
                        BadgeType.TotalSpeciesCaught => _totalSpeciesCaughtNames[level],
                        BadgeType.TotalTripsByMotor => _totalTripsByMotorNames[level],
                        BadgeType.TotalTripsByPaddle => _totalTripsByPaddleNames[level],
                        BadgeType.TotalTripsOnFoot => _totalTripsOnFootNames[level],
                        BadgeType.TotalTrips => _totalTripsNames[level],
                        _ => throw new ArgumentException(nameof(badgeType))
                    };
            }
            catch
            {
                // An empty string is the only sign that the type or the level had no entry.
                return string.Empty;
            }
        }
    }
}
