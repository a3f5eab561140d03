// Stand-in for AndroidX.ViewPager.Widget (AndroidX ViewPager): ViewPager and PagerAdapter. The pager
// keeps its adapter, current item, offscreen limit and page-change listeners; setting the current item
// tells the listeners of the page selected, as a swipe or the code would. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    [Register ("androidx/viewpager/widget/ViewPager", DoNotGenerateAcw = true)]
    public class ViewPager : ViewGroup
    {
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener> ();
        int currentItem;

        public ViewPager (Context context)
            : base (context)
        {
        }

        /// <summary>
        /// Unlike ViewPager, setting an adapter here instantiates no pages and keeps the current
        /// item.
        /// </summary>
        public virtual PagerAdapter Adapter { get; set; }

        /// <summary>
        /// Any value is kept here, while ViewPager raises a limit below 1 to 1.
        /// </summary>
        public virtual int OffscreenPageLimit { get; set; } = 1;

        public virtual int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem (value, true);
        }

        /// <summary>
        /// smoothScroll is ignored and no scroll callbacks are sent, unlike ViewPager, which
        /// reports its scrolling and scroll state.
        /// </summary>
        public virtual void SetCurrentItem (int item, bool smoothScroll)
        {
            var count = Adapter?.Count ?? 0;
            if (count <= 0)
                return;
            item = Math.Max (0, Math.Min (item, count - 1));
            var changed = item != currentItem;
            currentItem = item;
            if (changed)
                foreach (var l in listeners.ToArray ())
                    l.OnPageSelected (item);
        }

        public virtual void AddOnPageChangeListener (IOnPageChangeListener listener) => listeners.Add (listener);

        public virtual void RemoveOnPageChangeListener (IOnPageChangeListener listener) => listeners.Remove (listener);

        [Register ("androidx/viewpager/widget/ViewPager$OnPageChangeListener", "", "AndroidX.ViewPager.Widget.ViewPager/IOnPageChangeListenerInvoker")]
        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged (int state);

            void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected (int position);
        }
    }

    [Register ("androidx/viewpager/widget/PagerAdapter", DoNotGenerateAcw = true)]
    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter ()
        {
        }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject (View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => throw new NotSupportedException ("Required method instantiateItem was not overridden");

        public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException ("Required method destroyItem was not overridden");

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) => null;
    }
}
