/*
 * Adapts a ViewPager page-change listener to a single callback that receives the index of each
 * newly selected page.
 */
using System;
using AndroidX.ViewPager.Widget;

namespace LorveNex.Droid.Views.Subviews
{
    public class SimpleViewPagerScrollListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        private readonly Action<int> _pageSelectedCallback;

        public SimpleViewPagerScrollListener(Action<int> pageSelectedCallback)
        {
            _pageSelectedCallback = pageSelectedCallback;
        }

        public void OnPageSelected(int position)
        {
            _pageSelectedCallback?.Invoke(position);
        }

        /// <summary>
        /// Scroll progress and scroll state changes are not forwarded; only selection is reported.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {

        }

        public void OnPageScrollStateChanged(int state)
        {
            
        }
    }
}
