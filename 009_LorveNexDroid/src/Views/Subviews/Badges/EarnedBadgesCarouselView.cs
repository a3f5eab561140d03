/*
 * Declares a carousel of earned-badge items by choosing the fragment type and the view model type
 * for the generic base pager. All paging and indicator behavior comes from that base.
 */
using Android.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using PelraRio.Common.Extensions;
using PelraRio.Common.ViewModels.Badges;
using LorveNex.Droid.UI.Badges;

namespace LorveNex.Droid.Views.Subviews.Badges
{
	public class EarnedBadgesCarouselView : BaseCarouselViewPager<EarnedBadgeCarouselItemFragment, BadgeEarnedCarouselItemViewModel>
	{
		#region Constructors

		public EarnedBadgesCarouselView(Context context, FragmentManager fragmentManager, CirclePagerIndicator pageIndicator) : base(context, fragmentManager, pageIndicator)
		{
		}

		#endregion Constructors
	}
}
