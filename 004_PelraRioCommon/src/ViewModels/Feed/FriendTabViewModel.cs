/*
 * Friends tab of the feed. It runs the base tab load first, then, when there is network access,
 * loads the friends feed and a live ribbon limited to friends. Its empty state offers a button
 * that navigates to finding friends.
 */
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Feed
{
    public class FriendTabViewModel : BaseTabViewModel
    {
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        /// <summary>
        /// Rebuilt on each read, with its button wired to FindFriendsCommand.
        /// </summary>
        public override EmptyProfileStateViewModel NoFeedDataViewModel
        {
            get
            {
                return new EmptyProfileStateViewModel
                {
                    Icon = "empty-set",
                    ButtonText = "Find Friends",
                    CallToActionCommand = FindFriendsCommand,
                    IntroText = "Your Friends Feed is Empty",
                    Content = "This is where your friends fishing activities will appear."
                };
            }
        }

        /// <summary>
        /// When HasNetworkAccess is false, only the base load runs and neither the feed nor the
        /// live ribbon is refreshed.
        /// </summary>
        public override async Task LoadData()
        {
            await base.LoadData();

            if (HasNetworkAccess)
            {
                await FeedViewModel.LoadData(FeedControlsGroupViewModel.FeedTypeEnum.Friends);
                await LiveRibbonViewModel.LoadData(JalvoTro.Shared.Enums.Permissions.FriendsOnly);
            }
                
        }

        public IMvxAsyncCommand FindFriendsCommand => new MvxAsyncCommand(
            async () =>
            {
                await NavigationService.Navigate<Friends.FindFriendViewModel>();
            });
    }
}
