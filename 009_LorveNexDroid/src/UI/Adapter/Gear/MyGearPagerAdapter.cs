/*
 * Drives a three-tab ViewPager (Tackle, Rod Combos, Kayaks) whose pages are recycler views already
 * present in the container's layout. InstantiateItem looks up the recycler for a position by
 * resource id and returns the view itself, which IsViewFromObject then matches by identity. Page
 * views are never inflated here and never removed.
 */
using System;
using Android.Views;
using Android.Widget;
using JalvoTro.Shared.Enums;
using PelraRio.Common;
using PelraRio.Common.ServiceDefinition;
using AndroidX.ViewPager.Widget;
using FFImageLoading.Cross;
using Java.Lang;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class MyGearPagerAdapter : PagerAdapter
    {
        public override int Count => 3;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            => view == @object;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            switch(position)
            {
                case 0:
                    return new Java.Lang.String("Tackle");
                case 1:
                    return new Java.Lang.String("Rod Combos");
                case 2:
                    return new Java.Lang.String("Kayaks");
                default:
                    // Any position beyond the three tabs is rejected with an exception naming the
                    // index, rather than returning a blank title.
                    throw new BindingException($"No title for user gear tab item index {position}");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            int viewId = 0;
            switch (position)
            {
                case 0:
                    viewId = Resource.Id.my_gear_recycler_view;
                    break;
                case 1:
                    viewId = Resource.Id.my_rod_combos_recycler_view;
                    break;
                case 2:
                    viewId = Resource.Id.my_kayaks_recycler_view;
                    break;
            }

            // The returned object is the page view itself; for example, position 2 yields the view
            // with id my_kayaks_recycler_view.
            return container.FindViewById(viewId);
        }

        /// <summary>
        /// Intentionally empty: the recycler views belong to the layout, and removing them would
        /// leave nothing for a later InstantiateItem to find.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }
    }
}
