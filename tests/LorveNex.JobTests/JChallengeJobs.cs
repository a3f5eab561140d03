using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using JalvoTro.Shared;
using PelraRio;
using PelraRio.Common;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Repository;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Profile.Badges;
using JalvoTro.Shared.Badges;
using PelraRio.Common.ViewModels.Feed;
using Xunit;
using ProfileChallengesViewModel = PelraRio.Common.ViewModels.Profile.Challenges.ChallengesViewModel;

namespace LorveNex.JobTests
{
    /// <summary>
    /// J. Challenges and badges. The challenges are the backend stand-in's (data.json): "Spring Bass Run"
    /// (id 1) runs now, "Winter Trout Trail" (id 2) has ended.
    /// </summary>
    public class ChallengeJobs : JobTestBase
    {
        const long SpringBassRun = 1;

        [Fact]
        public async Task J1_AcceptAChallengeSeeTheLeaderboardAndShareIt()
        {
            await SignUpNewAngler("challenger");
            await OpenExplore();
            var explore = Current<FeedViewModel>().ExploreViewModel;
            // Assert.Single also checks that the ended "Winter Trout Trail" is not listed among
            // Explore's challenges.
            var challenge = Assert.Single(explore.Challenges);
            Assert.Equal("Spring Bass Run", challenge.Title);

            challenge.ShowChallengeDetailsCommand.Execute(challenge);
            await WaitFor("AcceptChallengeCommand");
            await Do("tap AcceptChallengeCommand");
            var details = Current<MyChallengeDetailsViewModel>();
            // A fresh angler has no catches, so progress starts at 0 out of the challenge's 10.
            Assert.Equal(("Challenge Accepted", "0 of 10 Catches"), (details.AcceptButtonText, details.ChallengeProgressViewModel.CountLabelText));
            // Accepting also stores the participation locally, which the data service can then
            // return by id.
            Assert.True(Mvx.IoCProvider.Resolve<ChallengeDataService>().GetUserChallengeDetails(SpringBassRun).Success);

            // The leaderboard comes from the server once the participation is uploaded; the screen opened again shows it.
            for (var until = DateTime.UtcNow.AddSeconds(30); !Current<MyChallengeDetailsViewModel>().HasSomeFriendProgress && DateTime.UtcNow < until;)
            {
                // The instance shown before going back is kept. The wait below can then tell a
                // newly opened details screen from the old one.
                var shown = Current<MyChallengeDetailsViewModel>();
                await Do("back");
                challenge.ShowChallengeDetailsCommand.Execute(challenge);
                // Waits for a details view model other than the one remembered. This stops the old
                // screen, which is still in the visible list, from ending the wait too early.
                await WaitFor(() => App.Visible.Any(v => v.ViewModel is MyChallengeDetailsViewModel d && d != shown), "the challenge's details again");
            }
            // The angler is the only participant, so the leaderboard's single row must be their
            // own profile.
            Assert.Equal(LoginManager.UserId, Current<MyChallengeDetailsViewModel>().FriendProgress.Single().ProfileImageViewModel.UserId.ToString());

            // "Challenge a Friend" opens the share screen; this angler has no friends to pick yet.
            await Do("tap ShareChallengeCommand");
            // A fresh angler has no friends, so the share screen shows its empty state.
            Assert.True(Current<ShareViewModel>().ShowEmptyState);
        }

        [Fact]
        public async Task J2_MyChallengesOnTheProfile()
        {
            await SignUpNewAngler("profiled");
            var service = Mvx.IoCProvider.Resolve<ChallengeDataService>();
            // The challenge is accepted through the service and not through the screens, so the
            // test only covers how the profile lists it.
            var accepted = service.Accept(service.GetActiveChallenges().Payload.Single(c => c.Id == SpringBassRun));
            Assert.True(accepted.Success, accepted.FailureMessage);

            // Tab 4 is the profile tab. Its ShowChallengesCommand opens the angler's challenge
            // lists.
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap ShowChallengesCommand");

            var mine = Current<ProfileChallengesViewModel>();
            Assert.Equal("Spring Bass Run", mine.LiveChallenges.Challenges.Single().Name);
            // The ended challenge was never accepted, so the ended list stays empty.
            Assert.Empty(mine.EndedChallenges.Challenges);
        }

        [Fact]
        public async Task J3_AChallengeCompletedPopsUp()
        {
            await SignUpNewAngler("completer");
            var service = Mvx.IoCProvider.Resolve<ChallengeDataService>();
            Assert.True(service.Accept(service.GetActiveChallenges().Payload.Single(c => c.Id == SpringBassRun)).Success);

            // Ten catches today as the catch screen stores them, then the check it runs once a catch is saved.
            var now = DateTimeOffset.Now;
            var waypoints = Mvx.IoCProvider.Resolve<WaypointRepository>();
            for (var i = 0; i < 10; i++)
                Assert.True(waypoints.Insert(new Waypoint { WaypointType = WaypointType.Catch, Timestamp = now.Ticks, TimestampDto = now.ToStringWithMs(), Latitude = 35.05m, Longitude = -85.31m }).Success);
            // This is the same check the catch screen runs after saving. With ten catches it
            // reaches the target and raises the completion pop-up.
            await service.UpdateInProgressChallenges();
            await WaitFor<UserChallengeDetailsViewModel>();

            var popup = Current<UserChallengeDetailsViewModel>();
            Assert.Equal(("Spring Bass Run", true, 10), (popup.Name, popup.IsCompleted, popup.CurrentCatchCount));
            Assert.Equal(("Congratulations!", "You completed the challenge by recording 10 catches!"), (popup.StatusText, popup.EarnedText));
            Assert.StartsWith("Completed on ", popup.EarnedDateText);
            // Closing the pop-up must remove it from the visible screens, which the next assert
            // checks.
            await Do("tap UserChallengeDetailsViewModel.CloseCommand"); // its Close button
            Assert.DoesNotContain(App.Visible, v => v.ViewModel is UserChallengeDetailsViewModel);
        }

        [Fact]
        public async Task J4_EarnBadgesAndBrowseThemByBrand()
        {
            await SignUpNewAngler("badger");
            // Sets a simulated device location so that starting a trip and logging a catch have a
            // position to use.
            await Do("location 35.05 -85.31");
            await OpenMapTab();

            // A first catch, then the end of the first trip: each check earns a badge that pops up; its button reads Close.
            await Do("tap StartStopTripCommand", "tap SaveTripCommand");
            // The trip runs in the background after saving. The catch is only tapped once the map
            // reports that the trip is running.
            await WaitFor(() => App.Current?.ViewModel is FishMapViewModel m && m.TripRunning, "the map with the trip running");
            await Do("tap ShowCatchFishCommand", "tap SaveCatchCommand");
            // The first catch earns the level 1 total-catches badge.
            Assert.Equal(("Beginner's Luck", "Logged 1 catch with Zaldevan!"), await Earned());
            await Do("tap NextCommand");
            // Tapping StartStopTripCommand again stops the running trip once the prompt is
            // answered yes. That is the first finished trip, which earns the trip badge.
            await Do("tap StartStopTripCommand", "answer yes");
            Assert.Equal(("Just Gettin' Started", "Tracked 1 trip with Zaldevan!"), await Earned());
            await Do("tap NextCommand");
            Assert.DoesNotContain(App.Visible, v => v.ViewModel is BadgeEarnedViewModel);
            // GetAllMaxBadges returns the highest level earned for each badge type. Both badges
            // are at level 1 here.
            var stored = Mvx.IoCProvider.Resolve<UserBadgeDataService>().GetAllMaxBadges().Payload;
            // The stored badges are sorted before comparing, so the order in which the service
            // returns them does not matter.
            Assert.Equal(new[] { (BadgeType.TotalCatches, 1), (BadgeType.TotalTrips, 1) }, stored.Select(b => (b.Type, b.Level)).OrderBy(b => b));

            // Profile → Badges lists them by brand; View All opens the brand's badges.
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap ShowBadgesCommand");
            // Both badges belong to one brand, so the badges screen shows a single group.
            Assert.Equal("Zaldevan", Current<UserBadgesViewModel>().BadgeGroupItemViewModels.Single().Brand.Name);
            await Do("tap 1.ShowAllCommand");
            var brand = Current<BrandBadgesEarnedViewModel>();
            // The brand screen's title uses the brand name in capitals, and it lists the two
            // earned badges.
            Assert.Equal(("ZALDEVAN Badges", 2), (brand.Title, brand.UserBadgeViewModel.Count));
        }

        /// <summary>The badge the pop-up shows (it comes once the checks, run in the background, are done).</summary>
        async Task<(string, string)> Earned()
        {
            await WaitFor<BadgeEarnedViewModel>();
            // Single asserts that each check raises exactly one badge in the pop-up.
            var badge = Current<BadgeEarnedViewModel>().BadgeItems.Single();
            return (badge.BadgeName, badge.BadgeDescription);
        }

        async Task OpenExplore()
        {
            // Selects tab 3 and then tab 0, so that tab 0 (the feed) is the one selected.
            await Do("set BottomNavBar.SelectedTabIndex 3", "set BottomNavBar.SelectedTabIndex 0");
            // Polls every 200 ms, for at most 50 times (about 10 seconds). If the sync blocker is
            // still shown after that, the Explore tap goes ahead anyway.
            for (var i = 0; i < 50 && Current<FeedViewModel>().ShowSyncBlocker; i++)
                await Task.Delay(200);
            await Do("tap ShowExploreTabCommand");
        }
    }
}
