/*
 * Drives the app's bottom navigation bar: five tab items, the selected index and the navigation
 * each selection triggers. Setting SelectedTabIndex marks the matching item selected and navigates
 * to that tab's view model, but only after ViewAppearing has made the one-time initial selection.
 * A "TripEnded" message switches the index to 3 and raises change notification without going
 * through the setter, so no navigation starts from here. ViewDestroy passes destruction to every
 * item and drops the message subscription when the view is finishing.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Api;
using Xamarin.Forms;
using System.Collections.Generic;
using PelraRio.Common.ViewModels.Common;

namespace PelraRio.Common.ViewModels.BottomNavBar
{
    public class BottomNavBarViewModel : ViewModelBase
    {
        private List<BottomNavBarItemViewModel> _bottomItems;
        /// <summary>
        /// Both fields are static, so the selection and the first-launch setup are shared by every
        /// instance and carry over when the bar is rebuilt; ResetTabs clears them at sign-out.
        /// </summary>
        private static bool _tabsInitialized = false;
        private static int _selectedTabIndex;
        public List<BottomNavBarItemViewModel> BottomItems { get { return _bottomItems; } }

        /// <summary>At sign-out: the next angler's bar picks its first tab again.</summary>
        public static void ResetTabs()
        {
            _tabsInitialized = false;
            _selectedTabIndex = 0;
        }
        private bool _isTextVisible = true;

        public BottomNavBarViewModel()
        {
            // This order fixes the indexes 0 to 4 that SelectedTabIndex uses; the last item is the
            // profile tab, which has its own badge logic.
            _bottomItems = new List<BottomNavBarItemViewModel>
            {
                new BottomNavBarItemViewModel(),
                new BottomNavBarItemViewModel(),
                new BottomNavBarItemViewModel(),
                new BottomNavBarItemViewModel(),
                new ProfileNavBarItemViewModel
                {
                    BadgeShowIndicator = false
                },
            };

            MessagingCenter.Subscribe<ViewModelBase>(this, "TripEnded", (ViewModelBase sender) =>
            {
                // Runs on the main thread, where the property change is raised.
                InvokeOnMainThreadAsync(async () =>
                {
                    _selectedTabIndex = 3;
                    await RaisePropertyChanged(nameof(SelectedTabIndex));
                });
            });
        }

        private void OnNavBarTapped(int tabIndex)
        {
            // Before ViewAppearing's first run no navigation happens, so setting the index early
            // only updates the selection.
            if (!_tabsInitialized) return;

            // Any index outside the named cases falls through to the profile view.
            switch ((BottomNavBarTab)tabIndex)
            {
                case BottomNavBarTab.Feed:
                    NavigationService.Navigate<FeedViewModel>();
                    break;
                case BottomNavBarTab.Gear:
                    NavigationService.Navigate<GearViewModel>();                    
                    break;
                case BottomNavBarTab.Map:
                    NavigationService.Navigate<FishMapViewModel>();
                    break;
                case BottomNavBarTab.Logbook:
                    NavigationService.Navigate<LogbookViewModel>();
                    break;
                case BottomNavBarTab.Profile:
                default:
                    NavigationService.Navigate<LocalUserProfileViewModel>();
                    break;
            }
        }

        public override void ViewAppearing()
        {
            if (!_tabsInitialized)
            {
                // Set before SelectedTabIndex is assigned; otherwise OnNavBarTapped would return
                // early and the first tab would not open.
                _tabsInitialized = true;
                // Opens on the map while a trip is live, otherwise on the feed; this happens only
                // once per sign-in.
                SelectedTabIndex = TripService.TripIsLive ? (int)BottomNavBarTab.Map : (int)BottomNavBarTab.Feed;
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            BottomItems.ForEach(bi => bi.ViewDestroy(viewFinishing));

            if (viewFinishing) MessagingCenter.Unsubscribe<ViewModelBase>(this, "TripEnded");
        }

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                // Re-selecting index 0 still goes ahead and navigates again, while re-selecting
                // any other current index does nothing. For example, 2 then 2 navigates once, but
                // 0 then 0 navigates twice.
                if (_selectedTabIndex == value && value != 0) return; // in this case do not navigate forward as ViewModel is already active

                SetProperty(ref _selectedTabIndex, value);

                BottomItems.ForEach(bi => bi.IsSelected = false);
                // Reads the field just stored, so the index must be 0 to 4 to match an item.
                BottomItems[_selectedTabIndex].IsSelected = true;

                OnNavBarTapped(value);                
            }
        }

        public bool IsTextVisible
        {
            get => _isTextVisible;
            set
            {
                SetProperty(ref _isTextVisible, value);
            }
        }
    }
}
