using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Gear;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>Area M (onboarding).</summary>
    public class OnboardingJobs : JobTestBase
    {
        [Fact]
        public async Task M1_BrandedProductOnboarding()
        {
            await SignUpNewAngler("onboard");
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1", "tap MyGearCommand", "tap AddGearCommand");

            // Add gear offers a Virtual Rod (the sixth type, below the five the screen lists first); picking it starts that product's onboarding.
            await Do($"tap GearTypeSelectedCommand #{Row("GearType=VirtualRod", await Do("screen GearTypes"))}");
            await WaitFor<PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod.VirtualRodConnectViewModel>();

            var connect = Current<PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod.VirtualRodConnectViewModel>();
            Assert.Equal("Let's Get Started!", connect.HeaderText);
            Assert.Contains(App.Visible, v => v.ViewModel is PelraRio.Common.ViewModels.ProductOnboarding.Base.ProductOnboardingContainerViewModel);
            // Left with its Close: while the onboarding is open the app ignores the buttons' clicks and holds.
            await Do("tap VirtualRodConnectViewModel.CloseCommand");
            Assert.DoesNotContain(App.Visible, v => v.ViewModel is PelraRio.Common.ViewModels.ProductOnboarding.Base.ProductOnboardingContainerViewModel);
        }

        /// <summary>Each branded flow starts when the angler adds a first product of its brand: a kayak, or a lure.</summary>
        [Fact]
        public async Task M1_EachBrandedFlowStartsFromAddingItsBrandsProduct()
        {
            await SignUpNewAngler("brands");
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1", "tap MyGearCommand");
            foreach (var (brand, flow) in new[] { ("Vibe", "VibeKayakYouDidItViewModel"), ("Lightning Kayaks", "LightningYouDidItViewModel"), ("FenreNia", "FenreNiaYouDidItViewModel") })
            {
                await Do("tap AddGearCommand", "tap GearTypeSelectedCommand #5");
                await Pick("SelectedBrand", "Manufacturers", brand);
                Assert.Single(Current<PelraRio.Common.ViewModels.Gear.Vessels.Kayaks.AddKayakViewModel>().Vessels);
                await Do("screen Vessels", "set SelectedKayak #1");
                await Do("tap SaveCommand");
                if (brand == "Vibe")
                {
                    // Past its video (which can't play here), its carousel's two pages lead to the reward.
                    await WaitFor<PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak.VibeKayakCarouselViewModel>();
                    await Do("tap ContinueCommand", "tap ContinueCommand");
                    await WaitFor<PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak.VibeKayakRedeemRewardsViewModel>();
                }
                await LeaveFlow(flow);
            }
            foreach (var (category, brand, flow) in new[] { ("Soft Plastic", "13 Fishing", "TfYouDidItViewModel"), ("Crankbait", "Alrevia", "AlreviaYouDidItViewModel") })
            {
                await Do("tap AddGearCommand", "tap GearTypeSelectedCommand #1");
                await Pick("SelectedCategory", "Categories", category);
                await Pick("SelectedBrand", "Brands", brand);
                Assert.Single(Current<PelraRio.Common.ViewModels.Gear.Tackle.AddLureViewModel>().Lures);
                await Do("screen Lures", "set SelectedLure #1");
                await Do("tap SaveCommand");
                await LeaveFlow(flow);
            }
        }

        /// <summary>
        /// The flow's first screen moves on by itself to the flow's next one, past a video (the save that brings it returns once it has), then
        /// the flow's Close leaves it for My Gear (while a flow is open the app ignores the buttons' clicks and holds, and only
        /// its Close turns them on again).
        /// </summary>
        async Task LeaveFlow(string first)
        {
            await WaitFor(() => App.Current.ViewModel.GetType().Name != first && !(App.Current.ViewModel is PelraRio.Common.ViewModels.ProductOnboarding.Base.BaseVideoViewModel), first + " moving on");
            Assert.StartsWith(first.Replace("YouDidItViewModel", string.Empty), App.Current.ViewModel.GetType().Name);
            await Do($"tap {App.Current.ViewModel.GetType().Name}.CloseCommand");
            for (var i = 0; i < 4 && !(App.Current.ViewModel is UserGearViewModel); i++)
                await Do("back");
        }

        [Fact]
        public async Task M2_FishModeTutorial()
        {
            await SignUpNewAngler("tutorial");
            // As on a fresh install: the tutorial has not been seen on this device.
            Mvx.IoCProvider.Resolve<PelraRio.IPreferencesProvider>().SavePreferenceBool("FishModeTutorialViewed", false);

            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 2");
            await WaitFor<FishModeTutorialViewModel>();

            var tutorial = Current<FishModeTutorialViewModel>();
            Assert.Equal(1, tutorial.CurrentPage);
            Assert.Equal(6, tutorial.NumberOfPages);
            await Do("tap GotItCommand");
            Assert.DoesNotContain(App.Visible, v => v.ViewModel is FishModeTutorialViewModel);
            Assert.True(Current<FishMapViewModel>().FishModeTutorialHasBeenViewed);
        }
    }
}
