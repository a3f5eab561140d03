/*
 * Shapes per-user statistics query results into response objects: running totals, monthly trip
 * summaries, weekday catch totals, and a set of Top* rankings that each pair one condition or
 * tackle value with a catch count. The classes only hold data and share no state. The few computed
 * members turn stored millisecond or hour values into TimeSpan values or display strings each time
 * they are read, using the RoundedHoursMinutes extension. Those strings therefore always follow
 * the raw value that was last set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using JalvoTro.Web.Api.Models.Extensions;

namespace JalvoTro.Web.Api.Models
{
    /// <summary>
    /// One row of aggregate totals starting at StartDate. Active time is kept in milliseconds here,
    /// while UserStatisticsModel stores it in hours.
    /// </summary>
    public class AggregateStatisticsItemModel
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public int TripCount { get; set; }
        public float Miles { get; set; }
        public int CatchCount { get; set; }
        public int CastCount { get; set; }
        public float CastRatio { get; set; }
        public int SpeciesCount { get; set; }
        public int LureCount { get; set; }
        public int FlyCount { get; set; }
        public int BaitCount { get; set; }
        public int PinCount { get; set; }
        public long ActiveTimeMS { get; set; }
        /// <summary>
        /// Recomputed on every read from ActiveTimeMS, so it never goes stale. For example,
        /// 5,400,000 ms becomes a 1 h 30 min TimeSpan before formatting.
        /// </summary>
        public string ActiveHoursMins => TimeSpan.FromMilliseconds(ActiveTimeMS).RoundedHoursMinutes();
    }

    /// <summary>
    /// Per-month trip totals. Every stored field except Id is marked read-only, and the TimeSpan
    /// and text members are derived from those fields.
    /// </summary>
    public class MonthlyTripSummaryModel
    {
        [Key]
        public int Id { get; set; }
        [Editable(false)]
        public int Year { get; set; }
        [Editable(false)]
        public int Month { get; set; }
        [Editable(false)]
        public int CatchCount { get; set; }
        [Editable(false)]
        public int TripCount { get; set; }
        [Editable(false)]
        public long TripTimeMS { get; set; }
        [Editable(false)]
        public long LongestTripTimeMS { get; set; }
        public TimeSpan TripTime => TimeSpan.FromMilliseconds(TripTimeMS);
        public TimeSpan LongestTripTime => TimeSpan.FromMilliseconds(LongestTripTimeMS);
        /// <summary>
        /// Builds the first day of the month only to format it. A Month outside 1 to 12, or the
        /// Year of 0 that a fresh instance has, makes the DateTime constructor throw. MMM follows
        /// the current culture, so Month 3 gives Mar under English.
        /// </summary>
        public string MonthAbbreviation => new DateTime(Year, Month, 1).ToString("MMM");
        public string TripTimeHoursMins => TimeSpan.FromMilliseconds(TripTimeMS).RoundedHoursMinutes();
        public string LongestTripTimeHoursMins => TimeSpan.FromMilliseconds(LongestTripTimeMS).RoundedHoursMinutes();
    }

    /// <summary>
    /// User-wide totals. Unlike the millisecond-based models, active time is stored as hours in a
    /// float and converted when read.
    /// </summary>
    public class UserStatisticsModel
    {
        [Key]
        public long Id { get; set; }
        [Editable(false)]
        public int TripCount { get; set; }
        [Editable(false)]
        public float Miles { get; set; }
        [Editable(false)]
        public int CatchCount { get; set; }
        [Editable(false)]
        public int CastCount { get; set; }
        [Editable(false)]
        public float CastRatio { get; set; }
        [Editable(false)]
        public int SpeciesCount { get; set; }
        [Editable(false)]
        public int LureCount { get; set; }
        [Editable(false)]
        public int FlyCount { get; set; }
        [Editable(false)]
        public int BaitCount { get; set; }
        [Editable(false)]
        public int PinCount { get; set; }
        [Editable(false)]
        public float ActiveTime { get; set; } //hours    
        [Editable(false)]
        public float ActiveTimeMS => (float)TimeSpan.FromHours(ActiveTime).TotalMilliseconds;
        /// <summary>
        /// Derived from the same hour value as ActiveTimeMS, so the two members cannot disagree.
        /// </summary>
        [Editable(false)]
        public string ActiveHoursMins => TimeSpan.FromHours(ActiveTime).RoundedHoursMinutes();

    }

    /// <summary>
    /// Catch totals split by weekday, one field per day, starting at Sunday.
    /// </summary>
    public class WeeklyCatchesModel
    {
        [Key]
        public long Id { get; set; }
        [Editable(false)]
        public int SundayTotal { get; set; }
        [Editable(false)]
        public int MondayTotal { get; set; }
        [Editable(false)]
        public int TuesdayTotal { get; set; }
        [Editable(false)]
        public int WednesdayTotal { get; set; }
        [Editable(false)]
        public int ThursdayTotal { get; set; }
        [Editable(false)]
        public int FridayTotal { get; set; }
        [Editable(false)]
        public int SaturdayTotal { get; set; }

    }

    /// <summary>
    /// Each Top* class below pairs one condition value with the number of catches made under it.
    /// The classes themselves impose no ordering or ranking.
    /// </summary>
    public class TopColorsModel
    {
        public long Id { get; set; }
        public string Color { get; set; }
        public int Catches { get; set; }
        /// <summary>
        /// ColorCode is a separate string kept next to the Color name. Nothing here links the two
        /// or checks that they match.
        /// </summary>
        public string ColorCode { get; set; }
    }

    public class TopGaugeHeightModel
    {
        public long Id { get; set; }
        public decimal Height { get; set; }
        public int Catches { get; set; }
    }

    public class TopProducingBarometerModel
    {
        public long Id { get; set; }
        public decimal Barometer { get; set; }
        public int Catches { get; set; }
    }

    public class TopProducingMoonPhaseModel
    {
        public long Id { get; set; }
        public string Moon { get; set; }
        public int Catches { get; set; }           
    }

    /// <summary>
    /// Tackle counts per category: a TackleCount plus twelve independent month columns, January
    /// through December.
    /// </summary>
    public class TopProducingTackleModel
    {
        public long Id { get; set; }
        public string Category { get; set; }
        public int TackleCount { get; set; }
        public int January { get; set; }
        public int February { get; set; }
        public int March { get; set; }
        public int April { get; set; }
        public int May { get; set; }
        public int June { get; set; }
        public int July { get; set; }
        public int August { get; set; }
        public int September { get; set; }
        public int October { get; set; }
        public int November { get; set; }
        public int December { get; set; }
    }

    /// <summary>
    /// TripCount and TotalCatchCount sit beside 24 hour-of-day buckets, Hour0 through Hour23, one
    /// per clock hour.
    /// </summary>
    public class TopProducingTimesModel
    {
        public long Id { get; set; }
        public int TripCount { get; set; }
        public int TotalCatchCount { get; set; }
        public int Hour0 { get; set; }
        public int Hour1 { get; set; }
        public int Hour2 { get; set; }
        public int Hour3 { get; set; }
        public int Hour4 { get; set; }
        public int Hour5 { get; set; }
        public int Hour6 { get; set; }
        public int Hour7 { get; set; }
        public int Hour8 { get; set; }
        public int Hour9 { get; set; }
        public int Hour10 { get; set; }
        public int Hour11 { get; set; }
        public int Hour12 { get; set; }
        public int Hour13 { get; set; }
        public int Hour14 { get; set; }
        public int Hour15 { get; set; }
        public int Hour16 { get; set; }
        public int Hour17 { get; set; }
        public int Hour18 { get; set; }
        public int Hour19 { get; set; }
        public int Hour20 { get; set; }
        public int Hour21 { get; set; }
        public int Hour22 { get; set; }
        public int Hour23 { get; set; }
    }

    public class TopProducingWeatherModel
    {
        public long Id { get; set; }
        public string WeatherCondition { get; set; }
        public int Catches { get; set; }
    }

    public class TopProducingWindModel
    {
        public long Id { get; set; }
        public int Catches { get; set; }
        public int Wind { get; set; }
    }

    public class TopWaterTemperatureModel
    {
        public long Id { get; set; }
        public decimal WaterTemperature { get; set; }
        public int Catches { get; set; }
    }

    public class TopWindDirectionModel
    {
        public long Id { get; set; }
        public string WindDirection { get; set; }
        public int Catches { get; set; }
    }
    /// <summary>
    /// Same shape as TopProducingWindModel, but the count is named CatchCount instead of Catches,
    /// so code handling both must use different property names.
    /// </summary>
    public class TopWindModel
    {
        public long Id { get; set; }
        public int Wind { get; set; }
        public int CatchCount { get; set; }
    }
}
