/*
 * Describes a badge a user has or can earn for a brand: its type, level, source trip and the time
 * it was earned, where a null Earned time means not earned yet. Display values are derived on each
 * read. The icon comes from a Badge built from Type and the level name from BadgeLevels. The
 * earned-event sentence is built from Type, Level and the brand name, using singular or plural
 * nouns. Colours come from the brand, with white and black when it has none.
 */
using System;
using JalvoTro.Shared.Badges;
using PelraRio.Domain.Gear;
using Color = System.Drawing.Color;

namespace PelraRio.Domain
{
    public class UserBadge : DomainBase
    {
        public BadgeType Type { get; set; }
        public Brand Brand { get; set; }
        public int? TripId { get; set; }
        public DateTimeOffset? Earned { get; set; }
        public int Level { get; set; }
        public bool Seen { get; set; }
        public bool IsEarned => Earned.HasValue;

        /// <summary>
        /// A new Badge is built from Type on every access, so it always follows the current Type.
        /// </summary>
        Badge Badge => new Badge(Type);
        
        public string IconName { get { return Badge.IconName; } }

        public string EarnedEventDescription
        {
            get
            {
                // Each known type formats Level with a noun from Nouns; for example TotalTrips at
                // Level 1 gives "Tracked 1 trip with" plus the brand name, and at Level 5 "Tracked
                // 5 trips". A type with no case falls through to the exception below.
                switch (Type)
                {
                    case BadgeType.TotalCatches:
                        return $"Logged {Level} {Nouns.@catch(Level)} with {BrandName}!";
                    case BadgeType.TotalGearUsed:
                        return $"Used gear {Level} {Nouns.time(Level)} with {BrandName}!";
                    case BadgeType.TotalSharedCatches:
                        return $"Shared {Level} {Nouns.@catch(Level)} with {BrandName}!";
                    case BadgeType.TotalSharedGear:
                        // Brands whose name contains "zaldevan", in any case, get wording that
                        // names ZALDEVAN directly.
                        return
                            ManufacturerOrZaldevanText(
                                $"Shared gear {Level} {Nouns.time(Level)} with ZALDEVAN",
                                $"Shared {BrandName} gear {Level} {Nouns.time(Level)}");
                    case BadgeType.TotalSharedTrips:
                        return $"Shared {Level} {Nouns.trip(Level)} with {BrandName}!";
                    case BadgeType.TotalSharedWaypoints:
                        return $"Shared {Level} {Nouns.waypoint(Level)} with {BrandName}!";
                    case BadgeType.TotalSpeciesCaught:
                        return $"Caught {Level} {Nouns.species(Level)} with {BrandName}!";
                    case BadgeType.TotalTrips:
                        return $"Tracked {Level} {Nouns.trip(Level)} with {BrandName}!";
                    case BadgeType.TotalTripsByMotor:
                        return $"Tracked {Level} motor {Nouns.trip(Level)} with {BrandName}!";
                    case BadgeType.TotalTripsByPaddle:
                        return $"Tracked {Level} kayak {Nouns.trip(Level)} with {BrandName}!";
                    case BadgeType.TotalTripsOnFoot:
                        return $"Tracked {Level} {Nouns.trip(Level)} on foot with {BrandName}!";
                }

                throw new NotImplementedException($"Event text not known for {Type}");
            }
        }
        
        public string Name { get { return BadgeLevels.LevelName(Type, Level); } }
        
        /// <summary>
        /// White background and black accent are used when Brand or its colour is null.
        /// </summary>
        public Color BackgroundColor => Brand?.BadgeBackgroundColor?.ToColor() ?? Color.White;
        public Color AccentColor => Brand?.BadgeForegroundColor?.ToColor() ?? Color.Black;
        
        private string BrandName => Brand.Name;

        private string ManufacturerOrZaldevanText(string zaldevanText, string fallbackText)
        {
            // Matches case-insensitively with the invariant culture; a null Brand or Name gives
            // the fallback text.
            if (Brand?.Name?.Contains("zaldevan", StringComparison.InvariantCultureIgnoreCase) == true)
            {
                return zaldevanText;
            }

            return fallbackText;
        }

        static class Nouns
        {
            /// <summary>
            /// Only a count of exactly 1 takes the singular, so 0 reads as plural, for example "0
            /// catches".
            /// </summary>
            public static string @catch(int n) => n == 1 ? "catch" : "catches";
            public static string time(int n) => n == 1 ? "time" : "times";
            public static string item(int n) => n == 1 ? "item" : "items";
            public static string waypoint(int n) => n == 1 ? "waypoint" : "waypoints";
            public static string trip(int n) => n == 1 ? "trip" : "trips";
            public static string species(int n) => n == 1 ? "species" : "different species";
        }
    }
}
