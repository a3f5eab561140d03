/*
 * Shows two pages, Details and Stats, over views that already exist in the container: each page is
 * found by id instead of being inflated. DestroyItem does nothing, so both views stay in the
 * layout.
 */
using System;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using String = Java.Lang.String;
using Object = Java.Lang.Object;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class GearDetailsPagerAdapter : PagerAdapter
    {
        public override int Count => 2;

        /// <summary>
        /// The page object is the view itself, so matching is by reference.
        /// </summary>
        public override bool IsViewFromObject(View view, Object @object) => view == @object;

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            switch (position)
            {
                case 0:
                    return new String("Details");
                case 1:
                    return new String("Stats");
                default:
                    throw new NotImplementedException("not expecting a 4th page on trip details");
            }
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            // Positions other than 0 and 1 leave the id at 0, and that id is passed to
            // FindViewById.
            var layout = 0;
            switch (position)
            {
                case 0:
                    layout = Resource.Id.scr_trip_details;
                    break;
                case 1:
                    layout = Resource.Id.scr_trip_stats;
                    break;
            }

            return container.FindViewById(layout);
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
        }
    }
}
