/*
 * Describes one single-width statistic tile with a title, a value text and either an image or a
 * glyph, and offers factory methods that format counts, time and distance for the standard tiles.
 */
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross;
using MvvmCross.ViewModels;
using System;

namespace PelraRio.Common.ViewModels
{
    public class StatisticItemViewModel : MvxViewModel, IMixedGridItemViewModel
    {
        /// <summary>
        /// Resolved from the IoC container on every read; subclasses can override it to supply
        /// another palette.
        /// </summary>
        public virtual IPageColorPalette ColorPalette
        {
            get
            {
                var appPalette = Mvx.IoCProvider.Resolve<IAppColorPalette>();
                return appPalette.DefaultPagePalette;
            }
        }

        public string ImageResource { get; private set; }
        public string GlyphIcon { get; private set; }
        public string Title { get; private set; }
        public string ValueText { get; private set; }

        public bool DoubleWide => false;

        public StatisticItemViewModel(string title, string valueText, string imageResource, bool useImageAsGlyph)
        {
            Title = title;
            ValueText = valueText;

			// Only one of GlyphIcon and ImageResource gets the value; the other stays null.
			if (useImageAsGlyph)
            {
                GlyphIcon = imageResource;
            }
            else
            {
                ImageResource = imageResource;
            }

        }

        /// <summary>
        /// Each factory fixes the title, icon and icon kind; counts are shown as plain integers, so
        /// 0 shows as "0".
        /// </summary>
        public static StatisticItemViewModel CatchesItem(int count) =>
            new StatisticItemViewModel("Catches", count.ToString(), "waypoint_catch", false);

        public static StatisticItemViewModel SpeciesCountItem(int count) =>
            new StatisticItemViewModel("Species", count.ToString(), "profile_mycatches", false);

        /// <summary>
        /// Whole days are counted into the hours: 1 day 2 h 5 min gives "26 hrs 5
        /// mins". Null gives "0 hrs 0 mins".
        /// </summary>
        public static StatisticItemViewModel TimeItem(TimeSpan? time) =>
            new StatisticItemViewModel("Time", $"{(int)(time?.TotalHours ?? 0)} hrs {(time?.Minutes ?? 0)} mins", "stopwatch", true);

        /// <summary>
        /// Math.Round with no mode rounds halves to even: 12.5 shows "12", 13.5 shows "14", and
        /// null shows "0".
        /// </summary>
        public static StatisticItemViewModel DistanceMilesItem(double? miles) =>
            new StatisticItemViewModel("Miles", $"{Math.Round(miles ?? 0, 0)}", "map", true);

        public static StatisticItemViewModel GearChangeItem(int count) =>
            new StatisticItemViewModel("Gear Changes", count.ToString(), "tackleimage", false);

        public static StatisticItemViewModel WaypointCountItem(int count) =>
            new StatisticItemViewModel("Waypoints", count.ToString(), "map-marker-alt", true);

		public static StatisticItemViewModel TripCountItem(int count) =>
			new StatisticItemViewModel("Trips", count.ToString(), "trip_stat", false);
        
    }
}
