/*
 * Declares a carousel of featured gear items by choosing the fragment and view model types for the
 * generic base pager, which supplies all paging and indicator behavior.
 */
using Android.Content;
using AndroidX.Fragment.App;
using LorveNex.Droid.Views.Fragments.Gear.Browse;
using PelraRio.Common.ViewModels.Gear;

namespace LorveNex.Droid.Views.Subviews.Gear.Browse
{
    public class FeaturedGearCarouselViewPager : BaseCarouselViewPager<FeaturedGearCarouselItemFragment, FeaturedGearItemViewModel>
    {
        #region Constructors

        public FeaturedGearCarouselViewPager(Context context, FragmentManager fragmentManager, CirclePagerIndicator pageIndicator) : base(context, fragmentManager, pageIndicator)
        {

        }

        #endregion Constructors
    }
}
