using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using Newtonsoft.Json.Linq;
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
            // Every call signs up a new angler, so the user-gear lists start empty; the tests'
            // Assert.Single and Assert.Empty checks on the data services rely on this.
            await SignUpNewAngler("gear");
            // The bar ignores a tap on the tab it already shows (it may, from an earlier sign-in): Feed first, then Gear.
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1");
            return Current<GearViewModel>();
        }

        [Fact]
        public async Task E1_GearHubAndFeaturedProducts()
        {
            var gear = await GearTab();

            // Both asserts run with no wait, so the sync must already be done, and its one
            // featured item loaded, by the time GearTab returns.
            Assert.True(gear.InitialTackleSyncIsComplete);
            Assert.Equal("https://example.com/products/shad-crank", Assert.Single(gear.FeaturedItemViewModels).PurchaseUrl);
        }

        [Fact]
        public async Task E3_AddARodCombo()
        {
            await GearTab();
            await Do("tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #4");
            // The combo's name goes into the prompt that ComboNameSelectedCommand opens, and
            // answer fills that prompt.
            await Do("tap ComboNameSelectedCommand", "answer Weekend Combo", "tap AddReelCommand");
            // Pick is given the property to set, the list to take the item from and the item's
            // name. The reel is picked by category, then brand, then model.
            await Pick("SelectedReelCategory", "ReelCategories", "Spinning Reel");
            await Pick("SelectedReelBrand", "ReelBrands", "Northfork Tackle");
            await Pick("SelectedModel", "Models", "Spinning Reel 2500");
            await Do("tap SaveCommand");
            // The reel's name joins the brand and the model with a space.
            Assert.Equal("Northfork Tackle Spinning Reel 2500", Current<AddRodComboViewModel>().ReelName);
            await Do("tap AddRodCommand");
            await Pick("SelectedRodCategory", "RodCategories", "Baitcasting Rod");
            await Pick("SelectedBrand", "Brands", "Northfork Tackle");
            Assert.Single(Current<AddRodViewModel>().Rods); // the plain rod; the connected one is left out
            await Pick("SelectedRod", "Rods", "Casting Rod 7ft Medium Heavy");
            await Do("tap SaveCommand", "tap AddLineCommand");
            await Pick("SelectedLineCategory", "LineCategories", "Braided Line");
            // A line the catalogue lacks: its brand and model typed.
            await Do("tap UserDefinedLineBrandSelectedCommand", "answer Riverline", "tap UserDefinedLineSelectedCommand", "answer Superbraid 20", "tap SaveCommand");
            Assert.Equal("Riverline Superbraid 20", Current<AddRodComboViewModel>().LineName);

            await Do("tap SaveCommand");

            // The rig is read back through the data service rather than from the screen. The
            // line's brand and model land in CustomBrand and CustomLine because they were typed,
            // not picked.
            var rig = Assert.Single(Mvx.IoCProvider.Resolve<UserRigDataService>().GetUserRigs().Payload);
            Assert.Equal("Weekend Combo", rig.Name);
            Assert.Equal("Spinning Reel 2500", rig.UserReel.GearFamily.Name);
            Assert.Equal(("Casting Rod 7ft Medium Heavy", "Riverline", "Superbraid 20"), (rig.UserRod.Rod.Name, rig.UserLine.CustomBrand, rig.UserLine.CustomLine));
            var myGear = Current<UserGearViewModel>();
            // After the save My Gear is current again, and across all its combo categories there
            // must be exactly one item.
            Assert.Equal("Weekend Combo", myGear.UserRodComboCategoryItems.SelectMany(c => c.Items).Single().Name);
        }

        [Fact]
        public async Task E2_MyGear()
        {
            await GearTab();
            await Do("tap MyGearCommand");

            // A new angler's My Gear: empty lists, and the view shows the empty state that asks for gear.
            var myGear = Current<UserGearViewModel>();
            // Concat<object> joins three lists of different item types into one sequence, so a
            // single Assert.Empty covers them all.
            Assert.Empty(myGear.UserTackleCategoryItems.Concat<object>(myGear.UserRodComboCategoryItems).Concat(myGear.UserKayaksItems));
            // App.Visible pairs each shown view with its view model; here the fragment is found by
            // its type so that its view-side flag can be read.
            var view = App.Visible.Select(v => v.View).OfType<LorveNex.Droid.Views.Fragments.Gear.UserGearFragment>().Single();
            // The flag is waited for rather than asserted at once, since it may be set only after
            // the view model's lists are filled.
            await WaitFor(() => view.ShouldShowGlobalEmptyState, "the empty state");
        }

        [Fact]
        public async Task E4_AddALure()
        {
            await GearTab();
            await Do("tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #1");
            await Pick("SelectedCategory", "Categories", "Crankbait");
            await Pick("SelectedBrand", "Brands", "Northfork Tackle");
            await Pick("SelectedLure", "Lures", "Shad Crank 2.5");
            await Do("tap SaveCommand");

            // The saved lure points to the catalogue product through its gear family, whose name
            // is checked.
            var saved = Assert.Single(Mvx.IoCProvider.Resolve<UserLureDataService>().GetAll().Payload);
            Assert.Equal("Shad Crank 2.5", saved.GearFamily.Name);
            // Going back and opening My Gear again yields a list built after the save.
            await Do("back", "tap MyGearCommand");
            var listed = Current<UserGearViewModel>().UserTackleCategoryItems.Single();
            Assert.Equal("Crankbait", listed.CategoryName);
            Assert.Equal("Shad Crank 2.5", listed.Items.Single().Name);
        }

        [Fact]
        public async Task E4_AddABaitAndAFly()
        {
            await GearTab();
            await Do("tap MyGearCommand", "tap AddGearCommand", "tap GearTypeSelectedCommand #2");
            await Pick("SelectedCategory", "Categories", "Live Bait");
            await Pick("SelectedBait", "Baits", "Nightcrawler");
            await Do("tap SaveCommand", "tap AddGearCommand", "tap GearTypeSelectedCommand #3");
            await Pick("SelectedCategory", "Categories", "Dry Fly");
            // The fly is typed rather than picked, so its name is stored in CustomFly instead of a
            // gear family.
            await Do("tap NameSelectedCommand", "answer Parachute Adams", "tap SaveCommand");

            Assert.Equal("Nightcrawler", Assert.Single(Mvx.IoCProvider.Resolve<UserBaitDataService>().GetAll().Payload).GearFamily.Name);
            Assert.Equal("Parachute Adams", Assert.Single(Mvx.IoCProvider.Resolve<UserFlyDataService>().GetAll().Payload).CustomFly);
            // The names are sorted before comparing, so the order in which the app lists the
            // categories does not matter. The bait's category is expected to show as "Live Bait
            // Bait".
            Assert.Equal(new[] { "Dry Fly", "Live Bait Bait" }, Current<UserGearViewModel>().UserTackleCategoryItems.Select(c => c.CategoryName).OrderBy(n => n));
        }

        /// <summary>From the gear hub: My Gear, Add, Kayak, the maker and model picked, saved; back on My Gear.</summary>
        async Task AddKayak()
        {
            await Do("tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #5");
            await Pick("SelectedBrand", "Manufacturers", "Riverbend Paddle Co.");
            await Pick("SelectedKayak", "Vessels", "Trail 12 Kayak");
            // The colour list's text is read and Row locates the entry with ColorName="Olive"; its
            // result becomes the row number that set takes, so the test does not depend on the
            // order of the colours.
            await Do($"set SelectedManufacturerColor #{Row("ColorName=\"Olive\"", await Do("screen ManufacturerColors"))}");
            await Do("tap SaveCommand");
        }

        [Fact]
        public async Task E5_AddAKayak()
        {
            await GearTab();
            await AddKayak();

            var saved = Assert.Single(Mvx.IoCProvider.Resolve<UserVesselDataService>().GetAll().Payload);
            Assert.Equal(("Trail 12 Kayak", "Olive"), (saved.Vessel.Name, saved.GearItem.ColorName));
            // My Gear's view turns to its Kayaks tab.
            var myGear = (AndroidX.Fragment.App.Fragment)App.Visible.First(v => v.ViewModel is UserGearViewModel).View;
            // CurrentItem counts from zero, so 2 is the third page, the Kayaks tab.
            Assert.Equal(2, myGear.View.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(LorveNex.Droid.Resource.Id.viewPager).CurrentItem);
            Assert.Single(Current<UserGearViewModel>().UserKayaksItems);
        }

        [Fact]
        public async Task E5_AddAKayakWhoseModelOrBrandTheAnglerTypes()
        {
            await GearTab();
            await Do("tap MyGearCommand", "tap AddGearCommand", "tap GearTypeSelectedCommand #5");
            await Pick("SelectedBrand", "Manufacturers", "Riverbend Paddle Co.");
            // With no kayak model picked, the typed model is stored as CustomModel while the brand
            // stays the picked manufacturer.
            await Do("tap InputUserDefinedVesselCommand", "answer Old Faithful 12", "tap SaveCommand");
            // This second kayak has both its maker and its model typed, so neither comes from the
            // catalogue.
            await Do("tap AddGearCommand", "tap GearTypeSelectedCommand #5", "tap InputUserDefinedManufacturerCommand", "answer Homebuilt Boats",
                "tap InputUserDefinedVesselCommand", "answer Cedar Strip", "tap SaveCommand");

            var saved = Mvx.IoCProvider.Resolve<UserVesselDataService>().GetAll().Payload;
            // The expected pairs are listed in the order they were saved, so the service must
            // return the vessels in that order.
            Assert.Equal(new[] { ("Old Faithful 12", "Riverbend Paddle Co."), ("Cedar Strip", "Homebuilt Boats") }, saved.Select(v => (v.CustomModel, v.GetBrandName())));
            // Back on My Gear, its Kayaks tab lists both, in rows the head's holders build.
            await WaitFor(() => App.Screen().Contains("list rec_kayaks (2)"), "both kayaks on the Kayaks tab");
            // Each row's text follows a "] ", with the brand and the model joined by " | ".
            Assert.Contains("] Riverbend Paddle Co. | Old Faithful 12", App.Screen());
            Assert.Contains("] Homebuilt Boats | Cedar Strip", App.Screen());
        }

        [Fact]
        public async Task E6_ViewAndDeleteAGearItem()
        {
            await GearTab();
            await AddKayak();
            // #1 is the row of the only kayak added.
            await Do("screen", "tap KayakItemSelectedCommand #1");
            Assert.Equal("Kayak Details", Current<PelraRio.Common.ViewModels.Gear.Details.VesselDetailsViewModel>().Title);

            var shown = await Do("tap DeleteCommand");
            // Do returns what is shown after its commands, so the confirmation dialog is checked
            // before it is answered.
            Assert.Contains("Delete Gear?", shown);
            await Do("answer yes");

            // Answering yes must remove the kayak both from storage and from the My Gear list that
            // the app returns to.
            Assert.Empty(Mvx.IoCProvider.Resolve<UserVesselDataService>().GetAll().Payload);
            Assert.Empty(Current<UserGearViewModel>().UserKayaksItems);
        }

        [Fact]
        public async Task E7_BrowseBrandsAndProducts()
        {
            await GearTab();
            await Do("tap BrowseCommand");
            var browse = Current<PelraRio.Common.ViewModels.Gear.Browse.BrowseGearViewModel>();
            // The expected names are in ordinal alphabetical order, so the brands must come back
            // sorted by name, with the digit-led name first.
            Assert.Equal(new[] { "13 Fishing", "Alrevia", "FenreNia", "Lightning Kayaks", "Northfork Tackle", "Riverbend Paddle Co.", "Vibe" }, browse.AllManufacturers.Select(b => b.Name));

            // The brand list's rows, as the head's adapter builds them; a tap on one opens its brand.
            await WaitFor(() => App.Screen().Contains("] 13 Fishing"), "the brand rows");
            // Row gives the row number of the line holding the brand's text, and tap takes it
            // after #.
            await Do($"tap #{Row("] 13 Fishing")}");

            var brand = Current<PelraRio.Common.ViewModels.Gear.Browse.BrandDetailsViewModel>();
            Assert.Equal(("13 Fishing", 0x21), (brand.Title, brand.BrandColor.R)); // its colour as the backend gives it
            Assert.Contains("Swimbait 4in", brand.ProductItemGroupViewModels.SelectMany(g => g.Items).Select(p => p.Name));
        }

        [Fact]
        public async Task E8_PopularGear()
        {
            // Another angler's catch on the server, landed on the catalogue's Shad Crank (gear family 1).
            lock (ApiServer.Server.Gate)
            {
                ApiServer.Server.Store.TryGetValue("userGear", out var gear);
                ApiServer.Server.Store.TryGetValue("waypoints", out var waypoints);
                // Each list is created only when the store has none yet, so the seeding works
                // whether or not earlier tests made it.
                if (gear == null) ApiServer.Server.Store["userGear"] = gear = new List<ApiServer.Row>();
                if (waypoints == null) ApiServer.Server.Store["waypoints"] = waypoints = new List<ApiServer.Row>();
                gear.Add(new ApiServer.Row { Id = 900001, Owner = "another-angler", Item = new JObject { ["Id"] = 900001, ["GearFamilyId"] = 1 } });
                // The catch's CurrentGear refers to the user-gear row by Id, and that row refers
                // to gear family 1, which ties the catch to that product.
                waypoints.Add(new ApiServer.Row { Id = 900002, Owner = "another-angler", Item = new JObject { ["Id"] = 900002, ["Type"] = (long)JalvoTro.Shared.WaypointType.Catch, ["CurrentGear"] = new JArray(new JObject { ["Id"] = 900001 }) } });
            }
            // The seeding comes before GearTab, so the data is already there when the new angler
            // first loads popular gear.
            await GearTab();

            await Do("tap PopularGearCommand");
            // The popular list fills after the screen opens, so the test waits until it holds
            // items before asserting.
            await WaitFor(() => App.Visible.Select(v => v.ViewModel).OfType<PopularGearViewModel>().Any(p => p.PopularGearItemViewModels?.Count > 0), "the popular gear");

            var popular = Current<PopularGearViewModel>();
            Assert.False(popular.ShouldShowEmptyState);
            Assert.Equal("Shad Crank 2.5", Assert.Single(popular.PopularGearItemViewModels).Name);
        }

        [Fact]
        public async Task E9_SearchTheGearCatalogue()
        {
            await GearTab();
            await Do("tap SearchCommand", "set SearchText crank");

            // The lowercase "crank" is expected to match "Shad Crank 2.5", so the search must
            // ignore case.
            var found = Assert.Single(Current<SearchGearViewModel>().SearchResults);
            Assert.Equal("Shad Crank 2.5", found.Name);

            // A tap on the result's row opens Add Lure with the product filled in.
            await WaitFor(() => App.Screen().Contains("] Shad Crank 2.5"), "the result's row");
            await Do($"tap #{Row("] Shad Crank 2.5")}");
            Assert.Equal("Shad Crank 2.5", Current<PelraRio.Common.ViewModels.Gear.Tackle.AddLureViewModel>().SelectedLure.Name);
        }

        /// <summary>Harmless mistakes: a search with no match finds nothing; a rod combo without a name is refused with a message.</summary>
        [Fact]
        public async Task E_MistakesTheAppChecks()
        {
            await GearTab();
            await Do("tap SearchCommand", "set SearchText zzzz");
            Assert.Empty(Current<SearchGearViewModel>().SearchResults);

            // Switching to Feed and back leaves the search screen and reopens the Gear hub before
            // the combo is started.
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1", "tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #4");
            var shown = await Do("tap SaveCommand");

            Assert.Contains("You must enter a Combo Name. Please enter all required information", shown);
            // Nothing may be stored after the refusal.
            Assert.Empty(Mvx.IoCProvider.Resolve<UserRigDataService>().GetUserRigs().Payload);
        }
    }
}
