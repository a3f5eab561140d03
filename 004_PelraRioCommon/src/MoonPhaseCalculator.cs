/*
 * Maps a lunar-cycle fraction to one of eight phases and turns a phase into a short display name.
 * The class also holds a standalone leap-year test.
 */
using System;

namespace PelraRio.Common
{
    // Translates a 0.0 - 1.0 lunar cycle value into the associated moon phase.
    public class MoonPhaseCalculator
    {
        public enum MoonPhase
        {
            NEW_MOON,
            WAXING_CRESCENT,
            FIRST_QUARTER,
            WAXING_GIBBOUS,
            FULL_MOON,
            WANING_GIBBOUS,
            THIRD_QUARTER,
            WANING_CRESCENT
        };

        static int[] day_year = new int[] { -1, -1, 30, 58, 89, 119, 150, 180, 211, 241, 272, 303, 333 };
        /// <summary>
        /// PhaseName indexes this array by the enum's numeric value, so its order must match
        /// MoonPhase.
        /// </summary>
        static string[] moon_phase = new string[] { "New", "Waxing Cres", "First Qtr", "Waxing Gib",
        "Full", "Waning Gib", "Last Qtr", "Waning Cres" };

        /// <summary>
        /// Quarter and full phases get narrow bands around .25, .5 and .75, and the crescent and
        /// gibbous phases fill the gaps. For example, 0.25 gives FIRST_QUARTER, 0.6 gives
        /// WANING_GIBBOUS and 0.99 wraps to NEW_MOON. Negative values and values above 1 fall into
        /// the first band, so only NaN, which fails every comparison, reaches the logging branch.
        /// </summary>
        public static MoonPhase MoonPhaseByPercentage(double? percent)
        {
            // Because each eighth of a cycle overlaps half the subsequent eighth, we have to test for eigth-size + 1/4 of the eighth
            if (percent == null) return MoonPhase.NEW_MOON;
            else if (percent <= .02 || percent >= .98) return MoonPhase.NEW_MOON;
            else if (percent > .02 && percent < .23) return MoonPhase.WAXING_CRESCENT;
            else if (percent >= .23 && percent <= .27) return MoonPhase.FIRST_QUARTER;
            else if (percent > .27 && percent < .48) return MoonPhase.WAXING_GIBBOUS;
            else if (percent >= .48 && percent <= .52) return MoonPhase.FULL_MOON;
            else if (percent > .52 && percent < .73) return MoonPhase.WANING_GIBBOUS;
            else if (percent >= .73 && percent <= .77) return MoonPhase.THIRD_QUARTER;
            else if (percent > .77 && percent < .98) return MoonPhase.WANING_CRESCENT;

            else
            {
                LoggingService.LogException(new ArgumentOutOfRangeException("percent", $"{percent.Value} out of range for a moon phase"));
                return MoonPhase.NEW_MOON;
            }
        }

        // Leap year test (is_leap_year_p)
        public static bool IsLeapYearP(int year)
        {
            // A year divisible by 100 is a leap year only if it is also divisible by 400.
            return ((year % 4 == 0) && ((year % 400 == 0) || (year % 100 != 0)));
        }

        public static string PhaseName(MoonPhase phase)
        {
            // NEW_MOON is 0 and maps to "New"; WANING_CRESCENT is 7, the last index.
            return moon_phase[(int)phase];
        }
    }
}
