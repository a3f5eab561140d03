/*
 * Supplies exactly two pages for a ViewPager on the challenge details screen. Its titles are
 * "Overview" and "Friend Progress". The pages are not created here. InstantiateItem looks up views
 * that already exist in the container by id, and DestroyItem leaves them in place.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using System;

namespace LorveNex.Droid.UI.Adapter.Challenges
{
    public class ChallengesPagerAdapter : PagerAdapter
    {
        public ChallengesPagerAdapter()
        {
        }

        public override int Count => 2;

        /// <summary>
        /// InstantiateItem returns the page view itself, so the key object and the view are
        /// compared by reference.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            switch (position)
            {
                case 0:
                    return new Java.Lang.String("Overview");
                case 1:
                    return new Java.Lang.String("Friend Progress");
                default:
                    // Count is fixed at 2, so asking for any other position's title throws.
                    throw new NotImplementedException("not expecting a 3rd page on challenge details");
            }
        }
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var viewId = 0;
            switch (position)
            {
                case 0:
                    viewId = LorveNex.Droid.Resource.Id.mainDetailsContainer;
                    break;
                case 1:
                    viewId = LorveNex.Droid.Resource.Id.friendsListContainer;
                    break;
            }
            // Positions other than 0 and 1 leave viewId at 0.
            return container.FindViewById(viewId);
        }

        /// <summary>
        /// Nothing is removed because InstantiateItem never adds views; the page views stay in the
        /// container.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }
    }
}
