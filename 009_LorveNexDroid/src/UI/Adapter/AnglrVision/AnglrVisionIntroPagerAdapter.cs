/*
 * Supplies a ViewPager with two fixed pages, titled Tackle and Rod Combos, whose views already sit
 * inside the container's layout. InstantiateItem finds each page by resource id and returns the
 * view itself, so IsViewFromObject can match by identity. DestroyItem removes nothing.
 */
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using FFImageLoading.Cross;
using Java.Lang;

namespace LorveNex.Droid.UI.Adapter.AnglrVision
{
    public class AnglrVisionIntroPagerAdapter : PagerAdapter
    {
        public override int Count => 2;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            => view == @object;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            => new Java.Lang.String(position == 0 ? "Tackle" : "Rod Combos");

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            int viewId = 0;
            switch (position)
            {
                case 0:
                    viewId = Resource.Id.anglr_vision_tackle_image;
                    break;
                case 1:
                    viewId = Resource.Id.anglr_vision_rod_combos_image;
                    break;
            }

            return container.FindViewById(viewId);
        }

        /// <summary>
        /// Left empty because the page views belong to the layout; removing them would leave
        /// nothing for a later InstantiateItem lookup to find.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }
    }
}
