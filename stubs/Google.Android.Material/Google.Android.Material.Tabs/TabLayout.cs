// Stand-in for Google.Android.Material.Tabs.TabLayout (Material Components): a row of tabs. It keeps its
// tabs; set up with a pager it makes one tab per page of the pager's adapter, and selecting a tab
// selects that page (and a page selected selects its tab).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Tabs
{
    [Register ("com/google/android/material/tabs/TabLayout", DoNotGenerateAcw = true)]
    public class TabLayout : HorizontalScrollView
    {
        public TabLayout (Context context)
            : base (context)
        {
        }

        readonly List<Tab> tabs = new List<Tab> ();
        ViewPager viewPager;

        internal int SelectedTabPosition { get; private set; } = -1;

        internal Tab NewTab () => new Tab (this);

        /// <summary>
        /// Only records the tab; no tab view is added to the layout, unlike Material's TabLayout,
        /// where each added tab is shown.
        /// </summary>
        internal void AddTab (Tab tab)
        {
            tab.Position = tabs.Count;
            tabs.Add (tab);
            if (SelectedTabPosition < 0)
                SelectedTabPosition = tab.Position;
        }

        internal void RemoveAllTabs ()
        {
            tabs.Clear ();
            SelectedTabPosition = -1;
        }

        public Tab GetTabAt (int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void SetupWithViewPager (ViewPager viewPager)
        {
            this.viewPager = viewPager;
            RemoveAllTabs ();
            var adapter = viewPager?.Adapter;
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++) {
                var tab = NewTab ();
                tab.Text = adapter.GetPageTitleFormatted (i)?.ToString ();
                AddTab (tab);
            }
            SelectedTabPosition = adapter.Count == 0 ? -1 : viewPager.CurrentItem;
            viewPager.AddOnPageChangeListener (new PageListener (this));
        }

        /// <summary>
        /// No tab-selected listener is told here; Material's TabLayout notifies them when the
        /// selection changes.
        /// </summary>
        internal void SelectTab (Tab tab)
        {
            if (SelectedTabPosition == tab.Position)
                return;
            SelectedTabPosition = tab.Position;
            if (viewPager != null && viewPager.CurrentItem != tab.Position)
                viewPager.CurrentItem = tab.Position;
        }

        sealed class PageListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
        {
            readonly TabLayout owner;

            public PageListener (TabLayout owner)
            {
                this.owner = owner;
            }

            public void OnPageScrollStateChanged (int state)
            {
            }

            public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public void OnPageSelected (int position) => owner.GetTabAt (position)?.Select ();
        }

        [Register ("com/google/android/material/tabs/TabLayout$Tab", DoNotGenerateAcw = true)]
        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;

            internal Tab (TabLayout parent)
            {
                this.parent = parent;
            }

            internal int Position { get; set; } = -1;

            internal string Text { get; set; }

            public void Select () => parent.SelectTab (this);
        }
    }
}
