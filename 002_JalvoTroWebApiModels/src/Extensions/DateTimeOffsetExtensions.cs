/*
 * Maps a DateTimeOffset's clock time at its own offset (TimeOfDay, not converted to UTC) to one of
 * five day-part labels. The nullable overload forwards to the non-nullable one and returns an
 * empty string for null.
 */
using System;

namespace JalvoTro.Web.Api.Models.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        public static string TimeOfDayDescription(this DateTimeOffset value)
        {
            return GetTimeOfDayDescription(value.TimeOfDay);
        }

        public static string TimeOfDayDescription(this DateTimeOffset? value)
        {
            return value?.TimeOfDayDescription() ?? string.Empty;
        }

        private static string GetTimeOfDayDescription(TimeSpan now)
        {
            var earlyMorning = new TimeSpan(5, 0, 0);
            var morning = new TimeSpan(12, 0, 0);
            var afternoon = new TimeSpan(17, 0, 0);
            var evening = new TimeSpan(21, 0, 0);

            // Bands are half-open and tested in ascending order, so 05:00 exactly is Morning,
            // 16:59 is Afternoon and 21:00 until midnight is Night.
            if (now < earlyMorning)
                return "Early Morning";
            if (now < morning)
                return "Morning";
            if (now < afternoon)
                return "Afternoon";
            if (now < evening)
                return "Evening";
            return "Night";
        }
    }
}
