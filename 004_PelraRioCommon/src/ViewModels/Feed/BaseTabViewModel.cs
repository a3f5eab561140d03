/*
 * Base for the feed tabs: each tab owns one live ribbon and one feed controls view model and
 * reports whether the device has internet access. Derived tabs override LoadData and call the base
 * first, which re-raises HasNetworkAccess so bindings re-read it before the tab loads.
 */
using System.Threading.Tasks;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Feed
{
    public abstract class BaseTabViewModel : MvxViewModel
    {
        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>()
            .DefaultPagePalette;

        /// <summary>
        /// A fresh instance with fixed texts is built on every read.
        /// </summary>
        public EmptyProfileStateViewModel NoConnectivityViewModel => new EmptyProfileStateViewModel
        {
            Icon = "signal-slash",
            IntroText = "Uh Oh!",
            Content = "This feature requires a data connection. Check your connection and try again."
        };

        public LiveRibbonViewModel LiveRibbonViewModel { get;  } = new LiveRibbonViewModel();
        public FeedControlsGroupViewModel FeedViewModel { get; } = new FeedControlsGroupViewModel();
        public abstract EmptyProfileStateViewModel NoFeedDataViewModel { get; }
        public bool HasNetworkAccess => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public virtual async Task LoadData()
        {
            await RaisePropertyChanged(nameof(HasNetworkAccess));
        }
    }
}
