/*
 * Pages a trip's details across four fixed tabs without inflating anything. The pager asks
 * InstantiateItem for each page and receives a view found by id inside the container. Titles come
 * from GetPageTitleFormatted in the same position order.
 */
using System;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using String = Java.Lang.String;
using Object = Java.Lang.Object;

namespace LorveNex.Droid.UI.Adapter.Trips
{
    /// <summary>
    /// The four pages of trip details, whose views already exist inside the container, as in
    /// GearDetailsPagerAdapter: InstantiateItem only looks them up by id, and DestroyItem leaves
    /// them in place.
    /// </summary>
    public class TripDetailsPagerAdapter : PagerAdapter
    {
        public override int Count => 4;

        /// <summary>
        /// InstantiateItem returns the view itself as the page key, so reference equality decides
        /// the match.
        /// </summary>
        public override bool IsViewFromObject(View view, Object @object) => view == @object;

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            switch (position)
            {
                case 0:
                    return new String("Weather");
                case 1:
                    return new String("Stats");
                case 2:
                    return new String("Waypoints");
                case 3:
                    return new String("Gear");
                default:
                    // Any position other than 0 to 3 throws, keeping titles in step with Count.
                    throw new NotImplementedException("not expecting a 5th page on trip details");
            }
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            // Positions outside 0 to 3 leave this at 0, and it reaches FindViewById unchanged.
            var layout = 0;
            switch (position)
            {
                case 0:
                    layout = Resource.Id.weatherRecyclerView;
                    break;
                case 1:
                    layout = Resource.Id.statisticsRecyclerView;
                    break;
                case 2:
                    layout = Resource.Id.waypointsContainer;
                    break;
                case 3:
                    layout = Resource.Id.gearContainer;
                    break;
            }

            // The page view must already be a descendant of the container; this adapter adds
            // nothing to it.
            return container.FindViewById(layout);
        }

        /// <summary>
        /// Left empty so the pages stay in the container when the pager releases them.
        /// InstantiateItem then finds the same views again.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
        }
    }
}
