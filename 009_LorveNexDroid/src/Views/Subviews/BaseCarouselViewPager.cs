/*
 * Shows a swipeable carousel with one fragment page per view model in a bindable collection, and
 * reports the selected page through a command. Assigning Items, or any change inside that
 * collection, makes DrawItems rebuild the whole adapter and rebind the circle indicator, so pages
 * are never patched in place. Selection flows from the listener installed in the constructor to
 * SelectionChangedCommand.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using PelraRio.Common.ViewModels;
using LorveNex.Droid.UI.Adapter;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Subviews
{
    public abstract class BaseCarouselViewPager<TView, TViewModel> : ViewPager where TView : MvxFragment<TViewModel>
        where TViewModel : MvxViewModel
    {
        SimpleViewPagerAdapter _adapter;
        readonly FragmentManager _fragmentManager;
        readonly CirclePagerIndicator _pageIndicator;
        MvxObservableCollection<TViewModel> _items;

        public ICommand SelectionChangedCommand { get; set; }


        protected BaseCarouselViewPager(Context context, FragmentManager fragmentManager, CirclePagerIndicator pageIndicator) : base(context)
        {
            _fragmentManager = fragmentManager;
            _pageIndicator = pageIndicator;
            // A pager built in code has no id, so one is generated; fragment pages are added
            // against their container's id.
            Id = View.GenerateViewId();
            AddOnPageChangeListener(new SimpleViewPagerScrollListener(position =>
            {
                // A null command counts as not executable, so swipes with no bound command do
                // nothing.
                if (SelectionChangedCommand?.CanExecute(position) ?? false)
                {
                    SelectionChangedCommand.Execute(position);
                }
            }));
        }

        private void DrawItems()
        {
            if (Items == null)
                return;

            var fragments = new List<MvxViewPagerFragmentInfo>();

            var i = 0;
            foreach (var item in Items)
            {
                // Each page's tag and title are its index as text (the third item gets "2"), and a
                // TView fragment is created for that view model instance.
                fragments.Add(new MvxViewPagerFragmentInfo(i.ToString(), i.ToString(), typeof(TView), new MvxViewModelInstanceRequest(item)));
                i++;
            }

            _adapter = new SimpleViewPagerAdapter(Context, _fragmentManager, fragments);
            // Keeping as many offscreen pages as there are items holds every page's fragment alive
            // once it is built.
            OffscreenPageLimit = Items.Count;
            Adapter = _adapter;
            _pageIndicator.SetViewPager(this);

        }

        public MvxObservableCollection<TViewModel> Items
        {
            get => _items;
            set
            {
                // The old adapter is dropped before the swap so the pager never shows pages for a
                // collection it no longer follows.
                Adapter = null;
                if (_items != null)
                {
                    _items.CollectionChanged -= CollectionChanged;
                }

                _items = value;

                if (_items != null)
                {
                    _items.CollectionChanged += CollectionChanged;
                }
                DrawItems();
            }
        }

        private void CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            DrawItems();
        }
    }
}
