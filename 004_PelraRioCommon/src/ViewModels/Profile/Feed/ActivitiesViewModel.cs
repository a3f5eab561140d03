/*
 * Shows a user's fishing activity feed on a profile tab by delegating loading to a
 * FeedControlsGroupViewModel filtered to the profile's UserId. Local and other-user loads share
 * one path. That path fetches only when the device reports internet access, then always raises a
 * change for HasNetworkAccess so the view can switch to NoInternetStateViewModel.
 * ConnectivityChanged reloads with Loading set for the duration.
 */
using System;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Common;
using MvvmCross;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Profile.Feed
{
    public class ActivitiesViewModel : BaseProfileChildViewModel
    {
        #region properties

        public FeedControlsGroupViewModel FeedControlsGroupViewModel { get; } = new FeedControlsGroupViewModel();
        public string Title => "Activities";

        public EmptyProfileStateViewModel NoInternetStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "signal-slash",
            IntroText = "Uh Oh!",
            Content = "This feature requires a data connection. Check your connection and try again."
        };

        protected override EmptyProfileStateViewModel MyEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            IntroText = "Go Fishing!",
            Content = "This is where your fishing activities appear that friends or the ZALDEVAN community can see."
        };

        protected override EmptyProfileStateViewModel OtherEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            IntroText = "Uh Oh!",
            Content = $"{DisplayName} has no fishing activities you can see."
        };

        /// <summary>
        /// Emptiness comes from the feed group, so the empty state follows what that group loaded.
        /// </summary>
        protected override bool HasData => FeedControlsGroupViewModel.HasData;

        /// <summary>
        /// Read live on each access; only full internet access counts, so local or constrained
        /// access reports false.
        /// </summary>
        public bool HasNetworkAccess => Connectivity.NetworkAccess == NetworkAccess.Internet;

        #endregion

        #region mvx overrides

        protected override async Task LoadLocalUserData()
        {
            await LoadData();
        }

        protected override async Task LoadOtherUserData()
        {
            await LoadData();
        }

        private async Task LoadData()
        {
            if (HasNetworkAccess)
            {
                await FeedControlsGroupViewModel.LoadData(
                    FeedControlsGroupViewModel.FeedTypeEnum.Profile, UserId);
            }

            // Raised even when no fetch happened, so bindings refresh the connectivity-dependent
            // state.
            await RaisePropertyChanged(nameof(HasNetworkAccess));
        }

        internal async Task ConnectivityChanged()
        {
            Loading = true;

            try
            {
                await LoadData();
            }
            finally
            {
                // The finally block clears Loading even when the reload throws.
                Loading = false;
            }
        }
        #endregion
    }
}
