/*
 * Formats a duration as whole hours plus minutes rounded from the fractional hour.
 */
namespace JalvoTro.Web.Api.Models.Extensions
{
    using System;

    public static class TimeSpanExtensions
    {
        public static string RoundedHoursMinutes(this TimeSpan value)
        {
            var hours = (int)Math.Truncate(value.TotalHours);
            var min = value.TotalHours - hours;
            var minRtn = (int)Math.Round(min * 60);

            // Rounding can reach 60. For example, 1 h 59 m 40 s gives 59.67, which rounds to 60
            // and is carried over as "2 hrs 0 mins".
            if (minRtn == 60)
            {
                minRtn = 0;
                hours++;
            }

            // Only exactly 1 is singular, so zero reads "0 mins" and "0 hrs".
            var minHeading = minRtn == 1 ? "min" : "mins";
            var hourHeading = hours == 1 ? "hr" : "hrs";

            return $"{hours} {hourHeading} {minRtn} {minHeading}";

        }
    }
}
