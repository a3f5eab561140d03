/*
 * A page indicator contract that itself listens for page changes. It binds to a ViewPager,
 * optionally at a starting position, and accepts another listener to pass changes on to.
 */
using System;
using AndroidX.ViewPager.Widget;
using Object = Java.Lang.Object;

namespace LorveNex.Droid.Views.Subviews
{
    public interface IPageIndicator : ViewPager.IOnPageChangeListener
    {
        void SetViewPager(ViewPager view);

        void SetViewPager(ViewPager view,
            int initialPosition);

        int CurrentItem { get; set; }

        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

        void NotifyDataSetChanged();
    }
}
