using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>Area E (gear): the catalogue is the backend stand-in's data.json, brought down by the app's sync.</summary>
    public class GearJobs : JobTestBase
    {
        /// <summary>A new angler on the Gear tab of the bottom bar.</summary>
        async Task<GearViewModel> GearTab()
        {
            await SignUpNewAngler("gear");
            // The bar ignores a tap on the tab it already shows (it may, from an earlier sign-in): Feed first, then Gear.
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1");
            return Current<GearViewModel>();
        }

        [Fact]
        public async Task E1_GearHubAndFeaturedProducts()
        {
            var gear = await GearTab();

            Assert.True(gear.InitialTackleSyncIsComplete);
            Assert.Equal("https://example.com/products/shad-crank", Assert.Single(gear.FeaturedItemViewModels).PurchaseUrl);
        }

        [Fact]
        public async Task E3_AddARodCombo()
        {
            await GearTab();
            await Do("tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #4");
            await Do("tap ComboNameSelectedCommand", "answer Weekend Combo", "tap AddReelCommand");
            var reel = Current<AddReelViewModel>();
            reel.SelectedReelCategory = reel.ReelCategories.Single(c => c.Name == "Spinning Reel");
            reel.SelectedReelBrand = reel.ReelBrands.Single(b => b.Name == "Northfork Tackle");
            reel.SelectedModel = reel.Models.Single(m => m.Name == "Spinning Reel 2500");
            await Do("tap SaveCommand");
            Assert.Equal("Spinning Reel 2500", Current<AddRodComboViewModel>().ReelName);

            await Do("tap SaveCommand");

            var rig = Assert.Single(Mvx.IoCProvider.Resolve<UserRigDataService>().GetUserRigs().Payload);
            Assert.Equal("Weekend Combo", rig.Name);
            Assert.Equal("Spinning Reel 2500", rig.UserReel.GearFamily.Name);
            var myGear = Current<UserGearViewModel>();
            Assert.Equal("Weekend Combo", myGear.UserRodComboCategoryItems.SelectMany(c => c.Items).Single().Name);
        }

        [Fact]
        public async Task E9_SearchTheGearCatalogue()
        {
            await GearTab();
            await Do("tap SearchCommand", "set SearchText crank");

            var found = Assert.Single(Current<SearchGearViewModel>().SearchResults);
            Assert.Equal("Shad Crank 2.5", found.Name);
        }

        /// <summary>Harmless mistakes: a search with no match finds nothing; a rod combo without a name is refused with a message.</summary>
        [Fact]
        public async Task E_MistakesTheAppChecks()
        {
            await GearTab();
            await Do("tap SearchCommand", "set SearchText zzzz");
            Assert.Empty(Current<SearchGearViewModel>().SearchResults);

            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1", "tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #4");
            var shown = await Do("tap SaveCommand");

            Assert.Contains("You must enter a Combo Name. Please enter all required information", shown);
            Assert.Empty(Mvx.IoCProvider.Resolve<UserRigDataService>().GetUserRigs().Payload);
        }

        [Fact]
        public async Task Probe()
        {
            var log = new System.Text.StringBuilder();
            async Task R(string c) { log.AppendLine("> " + c); log.Append(await App.Execute(c)); }
            try {
            await SignUpNewAngler("gear");
            foreach (var c in System.IO.File.ReadAllLines("/tmp/eprobe/cmds.txt"))
                await R(c);
            } finally { System.IO.File.WriteAllText("/tmp/eprobe/out.txt", log.ToString()); }
        }
    }
}
