/*
 * Tournament schedule and description, with helpers that classify the tournament by date. Status
 * and GetStatusLabel both compare calendar dates only and ignore the time of day. Both treat the
 * tournament as running from its Start date through its End date inclusive. The three static
 * colors pair with the label texts that GetStatusLabel returns.
 */
using System;
using JalvoTro.Shared.Enums;
using System.Drawing;

namespace PelraRio.Domain.Tournaments
{
    public class Tournament
    {
        public static readonly Color EndedColor = Color.FromArgb(236, 21, 55);
        public static readonly Color NotStartedColor = Color.FromArgb(249, 182, 22);
        public static readonly Color LiveColor = Color.FromArgb(16, 187, 61);

        public long Id { get; set; }
        public string ImageUrl { get; set; }
        public TournamentType TournamentType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string RewardsDescription { get; set; }
        public DateTimeOffset Start { get; set; }
        public DateTimeOffset End { get; set; }
        public int Participants { get; set; }

        public TournamentStatus Status
        {
            get
            {
                // Start.Date and End.Date each take the calendar date in that value's own offset,
                // and these dates are compared against the device's local date.
                var dtNow = DateTime.Now.Date;
                // For example, with Start two days ahead the result is Upcoming. With Start two
                // days back and End today it is Live, and with End yesterday it is Ended.
                if (Start.Date > dtNow)
                    return TournamentStatus.Upcoming;

                if (End.Date >= dtNow)
                    return TournamentStatus.Live;

                return TournamentStatus.Ended;
            }
        }

        /// <summary>
        /// Returns the label text and its color; displayEndDate replaces "Ended" with the formatted
        /// end date.
        /// </summary>
        public (string, Color) GetStatusLabel(bool displayEndDate = false)
        {
            var dtStart = Start.Date;
            var dtEnd = End.Date;
            var dtNow = DateTimeOffset.Now.Date;
            // Whole-day differences. A start two days ahead gives daysTillStart 2, and an end
            // yesterday gives daysTillEnd -1.
            var daysTillStart = (dtStart - dtNow).Days;
            var daysTillEnd = (dtEnd - dtNow).Days;

            var isLive = daysTillStart <= 0;
            var hasEnded = daysTillEnd < 0;
            var endsToday = daysTillEnd == 0;

            // The checks run in order, and endsToday comes first, so a tournament whose End is
            // today reads "Ends today!" even if its Start is still ahead. After that come not
            // started, running, then ended. For example, daysTillStart 1 gives "Starts in 1 day",
            // and daysTillEnd 3 gives "Ends in 3 days!".
            return endsToday ? ("Ends today!", LiveColor)
                : !isLive ? ($"Starts in {daysTillStart} day{(daysTillStart == 1 ? "" : "s")}", NotStartedColor)
                : !hasEnded ? ($"Ends in {daysTillEnd} day{(daysTillEnd == 1 ? "!" : "s!")}", LiveColor)
                : (displayEndDate ? $"{End.DateTime:MMM dd, yyyy}" : "Ended", EndedColor);
        }
    }
}
