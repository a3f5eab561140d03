// Stand-in for AndroidX.Fragment.App's FragmentPagerAdapter and FragmentStatePagerAdapter (AndroidX
// Fragment): pager adapters whose pages are fragments. Instantiating a page adds the adapter's fragment
// for that position to the fragment manager in the pager's container; destroying removes it.
using System;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    [Register ("androidx/fragment/app/FragmentStatePagerAdapter", DoNotGenerateAcw = true)]
    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        internal const int BehaviorSetUserVisibleHint = 0;

        protected FragmentStatePagerAdapter (FragmentManager fm)
            : this (fm, BehaviorSetUserVisibleHint)
        {
        }

        protected FragmentStatePagerAdapter (FragmentManager fm, int behavior)
        {
            Manager = fm;
        }

        internal FragmentManager Manager { get; }

        public abstract Fragment GetItem (int position);

        public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
        {
            var fragment = GetItem (position);
            Manager?.BeginTransaction ().Add (container.Id, fragment).Commit ();
            return fragment;
        }

        public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
        {
            if (@object is Fragment fragment)
                Manager?.BeginTransaction ().Remove (fragment).Commit ();
        }

        public override bool IsViewFromObject (View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
    }
}
