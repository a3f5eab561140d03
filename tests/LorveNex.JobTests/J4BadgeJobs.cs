using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Badges;
using MvvmCross;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Profile.Badges;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>
    /// J4. Badges count the brands the badge service names; in the backend stand-in's data.json "Vibe" has one lure,
    /// the "Swim Shad 4in" (a soft plastic).
    /// </summary>
    public class BadgeJobs : JobTestBase
    {
        [Fact]
        public async Task J4_EarnAndBrowseBadges()
        {
            await SignUpNewAngler("badger");

            // The Vibe lure added from the Gear tab.
            await Do("set BottomNavBar.SelectedTabIndex 1", "tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #1");
            var lure = Current<PelraRio.Common.ViewModels.Gear.Tackle.AddLureViewModel>();
            lure.SelectedCategory = lure.Categories.Single(c => c.Name == "Soft Plastic");
            lure.SelectedBrand = lure.Brands.Single(b => b.Name == "Vibe");
            lure.SelectedLure = lure.Lures.Single(l => l.Name == "Swim Shad 4in");
            await Do("tap SaveCommand", "back");

            // A trip on the map at Lake Marrow with that lure picked as the gear.
            await Do("location 35.05 -85.31", "set BottomNavBar.SelectedTabIndex 2");
            Current<FishMapViewModel>();
            await Do("tap StartStopTripCommand", "set TripName Badge run", "set GoLive no",
                "tap SelectBodyOfWaterCommand", "screen", "tap 1.SelectedCommand",
                "tap SelectGearCommand", "tap SelectTackleCommand");
            var tackle = Current<PelraRio.Common.ViewModels.Gear.SelectTackleViewModel>();
            await tackle.TackleItemSelectedCommand.ExecuteAsync(tackle.UserTackleCategoryItems.Single().Items.Single());
            await Do("wait 0.5", "tap SaveCommand");
            if (App.Current?.ViewModel is FishModeTutorialViewModel)
                await Do("tap SkipCommand");
            await Do("tap SaveTripCommand", "location 35.052 -85.308");
            Assert.True(Mvx.IoCProvider.Resolve<TripService>().TripRunning);

            // The badge checks run in the background; what was earned pops up: at the start the gear used, at the end the trip.
            Assert.Contains("Used gear 1 time with Vibe!", await EarnedBadgesShown());
            await Do("tap StartStopTripCommand", "answer yes", "answer");
            Assert.Contains("with Vibe!", await EarnedBadgesShown());
            var stored = Mvx.IoCProvider.Resolve<UserBadgeDataService>().GetAllMaxBadges().Payload;
            Assert.Contains(stored, b => b.Brand.Name == "Vibe" && b.Type == BadgeType.TotalTrips && b.Level == 1);

            // Profile → Badges lists them by brand; a brand's group opens its own badges screen.
            for (var i = 0; i < 4 && !App.Visible.Any(v => v.ViewModel is PelraRio.Common.ViewModels.BottomNavBar.BottomNavBarViewModel); i++)
                await Do("back");
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap ShowBadgesCommand");
            var vibe = Current<UserBadgesViewModel>().BadgeGroupItemViewModels.Single(g => g.Brand.Name == "Vibe");
            vibe.ShowAllCommand.Execute();
            await Do("wait 0.5");
            Assert.Equal("VIBE Badges", Current<BrandBadgesEarnedViewModel>().Title);
        }

        /// <summary>Waits for the earned-badges pop-up, closes it and returns its badge descriptions.</summary>
        async Task<string> EarnedBadgesShown()
        {
            BadgeEarnedViewModel earned = null;
            for (var i = 0; i < 75 && earned == null; i++, await Task.Delay(200))
                earned = App.Visible.Select(v => v.ViewModel).OfType<BadgeEarnedViewModel>().FirstOrDefault();
            Assert.True(earned != null, App.Screen());
            var shown = string.Join("\n", earned.BadgeItems.Select(b => b.BadgeDescription));
            await Do("tap CloseCommand");
            Assert.DoesNotContain(App.Visible, v => v.ViewModel is BadgeEarnedViewModel);
            return shown;
        }
    }
}
