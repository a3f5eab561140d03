/*
 * Fragment pager adapter that hands the context, fragment manager and fragment descriptions
 * straight to MvvmCross's caching state pager adapter, adding no behavior.
 */
using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Views.ViewPager;

namespace LorveNex.Droid.UI.Adapter
{
	public class SimpleViewPagerAdapter : MvxCachingFragmentStatePagerAdapter
	{
		public SimpleViewPagerAdapter(
			Context context,
			FragmentManager fragmentManager,
			List<MvxViewPagerFragmentInfo> fragmentsInfo)
			: base(context, fragmentManager, fragmentsInfo)
		{
		}
	}
}
