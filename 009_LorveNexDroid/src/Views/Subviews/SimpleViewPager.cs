/*
 * Gives the generic carousel its concrete page type, so each CarouselItemViewModel in Items is
 * shown in a CarouselItemFragment. All paging, rebuilding and selection behavior comes from
 * BaseCarouselViewPager, and the constructor only forwards its arguments.
 */
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Subviews
{
    public class SimpleViewPager : BaseCarouselViewPager<CarouselItemFragment, CarouselItemViewModel>
    {
        public SimpleViewPager(Context context, FragmentManager fragmentManager, CirclePagerIndicator pageIndicator) 
            : base(context, fragmentManager, pageIndicator)
        {
        }
    }
}
