using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalvoTro.Shared;
using MvvmCross;
using MvvmCross.Plugin.Location;
using PelraRio;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Trips;
using SkiaSharp;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>C. Catches and waypoints, logged on the map during a running trip.</summary>
    public class CatchJobs : JobTestBase, IDisposable
    {
        /// <summary>The next test signs out, which the app refuses while a trip runs.</summary>
        public void Dispose()
        {
            if (Mvx.IoCProvider.Resolve<TripService>().TripRunning)
                Mvx.IoCProvider.Resolve<TripService>().StopTrip(null, false);
        }

        /// <summary>On the Map tab with a position, starts a trip as B2 does (Start Trip, then Start Trip on its screen).</summary>
        async Task StartTrip()
        {
            await OpenMapTab("35.05 -85.31");
            await Do("tap StartStopTripCommand", "tap SaveTripCommand");
            await CloseBadge(); // a trip started with gear may earn one
            Assert.True(Current<FishMapViewModel>().TripRunning);
        }

        static int TripId => (int)Mvx.IoCProvider.Resolve<TripService>().TripId;

        static PelraRio.Domain.Waypoint[] TripWaypoints(WaypointType type)
            => Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypointsByType(type).Payload.Where(w => w.TripId == TripId).ToArray();

        [Fact]
        public async Task C1_LogACatchDuringATrip()
        {
            await SignUpNewAngler("catcher");
            await StartTrip();
            // Two catches, each with a species tapped in the species list (a catch's pick closes the list) and a photo: the
            // first taken with the camera held sideways (its EXIF says so), the second picked in the gallery.
            var catches = new[] { ("Rainbow Trout", "5.75", "Camera", "camera: ", TestPhotos.Write("sideways", 64, 48, orientation: 6)),
                ("Largemouth Bass", "3.5", "Gallery", "photo picker: ", TestPhotos.Write("picked", 64, 48)) };
            foreach (var (species, weight, source, opened, photo) in catches)
            {
                await Do("tap ShowCatchFishCommand");
                await Do($"tap {Row("Species:")}.SelectItemCommand");
                await Do($"tap #{Row(species)}");
                Assert.Contains($"FieldValue=\"{species}\"", App.Screen());
                // The camera button's dialog offers Gallery and Camera.
                await Do("tap CameraButtonTapCommand", $"answer {source}");
                Assert.StartsWith(opened, App.Screen());
                await Do($"photo {photo}");
                Assert.NotNull(Current<CatchFishViewModel>().CatchPhoto);
                await Do($"tap {Row("Weight:")}.SelectItemCommand", $"answer {weight}", "tap SaveCatchCommand");
                await CloseBadge();
                Assert.IsType<FishMapViewModel>(App.Current.ViewModel);
            }

            var trip = TripId;
            // The camera's photo was turned upright (the dark left half on top), the picked one kept as it was.
            var photos = TripWaypoints(WaypointType.Catch).OrderBy(w => w.Id).Select(w => Path.Combine(FileManager.GetUserDataPath(), w.PhotoFileName)).ToArray();
            Assert.Equal(new[] { (48, 64, true, false), (64, 48, true, true) }, photos.Select(f =>
            {
                using (var b = SKBitmap.Decode(f))
                    return (b.Width, b.Height, b.GetPixel(1, 1).Red < 128, b.GetPixel(1, b.Height - 2).Red < 128);
            }));
            var caught = Mvx.IoCProvider.Resolve<ICatchDataService>().GetCatches(trip).Payload;
            var subSpecies = Mvx.IoCProvider.Resolve<ISpeciesDataService>().GetAllSubSpecies().Payload;
            Assert.Equal(new[] { "Largemouth Bass", "Rainbow Trout" }, caught.Select(c => subSpecies.First(s => s.Id == c.SubSpeciesId).Name).OrderBy(n => n));
            Assert.Contains(caught, c => decimal.Parse(c.Weight, System.Globalization.CultureInfo.InvariantCulture) == 5.75m);
            // The trip's details, shown when it ends, list both.
            await Do("tap StartStopTripCommand", "answer yes");
            await CloseBadge();
            var details = Current<TripDetailsViewModel>();
            string Cell(string label) => details.AllStatisticItemViewModels.OfType<PelraRio.Common.ViewModels.Profile.Stats.DataCell>().FirstOrDefault(c => c.DescriptionLabel == label)?.DataNumberLabel;
            await WaitFor(() => Cell("Species") != null, "the trip's statistics");
            Assert.Equal(("2", "2"), (Cell("Catches"), Cell("Species")));
            // Their tiles show the photos.
            await WaitFor(() => details.TripPhotoViewModels?.Count > 2, "the trip's photo tiles");
            Assert.Equal(photos, details.TripPhotoViewModels.Take(2).Select(t => t.ImagePath));
            // A tile's tap opens its catch, the photo fitted to the phone's screen.
            await WaitFor(() => App.Screen().Contains("] Rainbow Trout"), "the tiles");
            Assert.DoesNotContain("view failed", await Do($"tap #{Row("] Rainbow Trout")}"));
            Assert.NotNull(Current<CatchDetailsViewModel>().ImageData);
        }

        [Fact]
        public async Task C2_DropAWaypoint()
        {
            await SignUpNewAngler("dropper");
            await StartTrip();
            await Do("location 35.06 -85.32", "tap DropWaypointAtCurrentLocationCommand");
            var offered = Current<WaypointTypeSelectionViewModel>().WaypointItems.ToList();
            // Offered: what the trip's details list (no catch here, no trip markers).
            Assert.DoesNotContain(offered, i => i.WaypointType is WaypointType.Catch
                or WaypointType.StartTrip or WaypointType.EndTrip or WaypointType.PauseTrip or WaypointType.ResumeTrip);
            // The picker's last type: its list numbers every type.
            await Do("screen WaypointItems", $"tap TypeSelectedCommand #{offered.Count}");

            var waypoint = Assert.Single(TripWaypoints(offered.Last().WaypointType.Value));
            Assert.Equal(35.06m, waypoint.Latitude);
            Assert.Equal(-85.32m, waypoint.Longitude);
        }

        [Fact]
        public async Task C3_ChangeTheGearInUseDuringATrip()
        {
            await SignUpNewAngler("changer");
            // The angler's gear, added on the Gear tab: a rod combo and a lure.
            await Do("set BottomNavBar.SelectedTabIndex 1", "tap MyGearCommand", "tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #4");
            await Do("tap ComboNameSelectedCommand", "answer Weekend Combo", "tap SaveCommand");
            await Do("tap AddGearCommand", "screen", "tap GearTypeSelectedCommand #1");
            await Pick("SelectedCategory", "Categories", "Crankbait");
            await Pick("SelectedBrand", "Brands", "Northfork Tackle");
            await Pick("SelectedLure", "Lures", "Shad Crank 2.5");
            await Do("tap SaveCommand", "back");
            await StartTrip();

            // The map is in front of the angler, the screen on, and he holds the Bluetooth button down.
            var screen = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService);
            var app = (AndroidX.Lifecycle.ProcessLifecycleOwner)AndroidX.Lifecycle.ProcessLifecycleOwner.Get();
            screen.IsInteractive = true;
            app.MoveToForeground(true);
            try
            {
                DeviceReports("BullseyeHold", new Device(DeviceType.Flic2, "Bullseye", DeviceStatusMessage.StatusEnum.Connected, "D0:F0:18:00:00:03", "D0:F0:18:00:00:03", "3 V", "1", 3));
                await WaitFor<SelectGearViewModel>(); // the gear screen the hold opens
                // Each list loads in the background after its screen opens.
                await Do("tap SelectRodComboCommand");
                await WaitFor(() => App.Current?.ViewModel is SelectRodComboViewModel r && r.UserRodComboCategoryItems.Any(), "the angler's rod combos");
                await Do("screen", "screen 1.Items", "tap RodComboSelectedCommand #1", "tap SelectTackleCommand");
                await WaitFor(() => App.Current?.ViewModel is SelectTackleViewModel t && t.UserTackleCategoryItems?.Any() == true, "the angler's tackle");
                await Do("screen", "screen 1.Items", "tap TackleItemSelectedCommand #1", "tap SaveCommand");
                // Each map screen kept on the stack (starting the trip showed the map again) asks in its turn: left unchanged.
                await CloseBadge();
                while (App.Current.ViewModel is SelectGearViewModel)
                {
                    await Do("back");
                    await CloseBadge();
                }
            }
            finally
            {
                screen.IsInteractive = false;
                app.MoveToForeground(false);
            }

            var gear = Mvx.IoCProvider.Resolve<CurrentGearService>();
            var rig = Mvx.IoCProvider.Resolve<UserRigDataService>().GetUserRigs().Payload.Single();
            var shad = Mvx.IoCProvider.Resolve<UserLureDataService>().GetAll().Payload.Single();
            Assert.Equal((rig.Id, shad.Id), (gear.UserRigId, gear.UserLureId));
            var change = Assert.Single(TripWaypoints(WaypointType.GearChange)).GearSnapshot.AllGear;
            Assert.Equal(new[] { (rig.Id.Value, "UserRig"), (shad.Id.Value, "UserLure") }, change.Select(g => (g.Id, g.Type)));
            // Ending the trip on the map puts the gear away (the next angler's trips start without it).
            await Do("tap StartStopTripCommand", "answer yes");
            await CloseBadge();
        }

        [Fact]
        public async Task C4_EditACatchFromTheMapAndRefuseBadCoordinates()
        {
            await SignUpNewAngler("editor");
            await StartTrip();
            await Do("tap ShowCatchFishCommand", "tap SaveCatchCommand");
            await CloseBadge();
            var waypoint = Assert.Single(TripWaypoints(WaypointType.Catch));
            Assert.True(string.IsNullOrEmpty(waypoint.Notes)); // none typed: the notes row's dash is no note
            // The map renderer reports a tap on the catch's marker.
            Current<FishMapViewModel>().WaypointDetailsCommand.Execute(new WaypointDetailsCommandParameter(waypoint.Id.Value, WaypointType.Catch,
                new MvxGeoLocation { Coordinates = new MvxCoordinates { Latitude = 35.05, Longitude = -85.31 } }));
            await WaitFor<CatchDetailsViewModel>();

            // The harmless mistake: coordinates that are no "lat, long" are refused with a message.
            await Do("tap EditWaypointCommand", "answer 2", "answer somewhere on the lake");
            Assert.Contains("Please enter coordinates in the format", App.Screen());
            await Do("answer OK");

            await Do("tap EditWaypointCommand", "answer 2", "answer 35.2, -85.4");
            var moved = Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypoint(waypoint.Id.Value).Payload;
            Assert.Equal((35.2m, -85.4m), (moved.Latitude, moved.Longitude));

            // Its date, then its time, through the head's picker dialogs.
            await Do("tap EditWaypointCommand", "answer 1", "answer 2024-05-04", "answer 6:45");
            Assert.Equal(new DateTime(2024, 5, 4, 6, 45, 0), Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypoint(waypoint.Id.Value).Payload.Timestamp.DateTime);

            // Its weight, then the catch edited again on a phone whose decimal separator is a comma: the stored 2.5 reads and stays 2.5.
            await Do("tap EditWaypointCommand", "answer 3");
            await Do($"tap {Row("Weight:")}.SelectItemCommand", "answer 2.5", "tap SaveCatchCommand");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                await Do("tap EditWaypointCommand", "answer 3");
                Assert.Equal(2.5m, Current<CatchFishViewModel>().Items.OfType<CatchFishWeightItem>().Single().FieldValue);
                await Do("tap SaveCatchCommand");
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("2.5", Assert.Single(Mvx.IoCProvider.Resolve<ICatchDataService>().GetCatches(TripId).Payload).Weight);
            Assert.True(string.IsNullOrEmpty(Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypoint(waypoint.Id.Value).Payload.Notes));
        }

        [Fact]
        public async Task C5_AddACatchToAPastTrip()
        {
            await SignUpNewAngler("lateentry");
            await StartTrip();
            var trip = TripId;
            await Do("location 35.052 -85.308", "tap StartStopTripCommand", "answer yes");
            await CloseBadge(); // the badge a first trip earns
            // From the Logbook tab, the trip's details, whose Add Waypoint tile opens the trip's map.
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 3", "tap ShowTripsTabCommand");
            var listed = Current<LogbookViewModel>().TripTabViewModel.TripItemViewModels;
            await WaitFor(() => listed.Count > 0, "the trip in the list");
            await Do("screen TripTabViewModel.TripItemViewModels", "tap 1.TripSelected");
            await WaitFor(() => App.Visible.Any(v => v.ViewModel is TripDetailsViewModel d && d.TripPhotoViewModels?.Count > 0), "the trip's details");
            await Do($"tap PhotoSelectedCommand #{Row("Add Waypoint", await Do("screen TripPhotoViewModels"))}");
            // A press and hold on the trip's map, which its renderer hands to the map view.
            Current<FullScreenTripMapViewModel>();
            await Do("press 35.051 -85.309");
            await WaitFor<WaypointTypeSelectionViewModel>();
            await Do($"tap TypeSelectedCommand #{Row("Name=\"Catch\"", await Do("screen WaypointItems"))}");
            await Do($"tap {Row("Weight:")}.SelectItemCommand", "answer 2.5", "tap SaveCatchCommand");
            await WaitFor(() => Mvx.IoCProvider.Resolve<ICatchDataService>().GetCatches(trip).Payload.Any(), "the catch");
            await CloseBadge(); // the badge a first catch earns

            var caught = Assert.Single(Mvx.IoCProvider.Resolve<ICatchDataService>().GetCatches(trip).Payload);
            Assert.Equal(2.5m, decimal.Parse(caught.Weight, System.Globalization.CultureInfo.InvariantCulture));
            var waypoint = Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypoint(caught.WaypointId).Payload;
            Assert.Equal((trip, 35.051m, -85.309m), (waypoint.TripId, waypoint.Latitude, waypoint.Longitude));
        }

        [Fact]
        public async Task C6_ChooseWhichOldWaypointsTheMapShows()
        {
            await SignUpNewAngler("history");
            await StartTrip();
            Assert.True(Current<FishMapViewModel>().ShowHistoricalWaypoints);
            await Do("tap MapStyleCommand");
            await WaitFor<MapLayersViewModel>();
            await Do($"tap MapLayerSelectedCommand #{Row("MapLayer=Historical", await Do("screen MapLayersItems"))}");
            await WaitFor<HistoricWaypointSelectorViewModel>();

            var selector = Current<HistoricWaypointSelectorViewModel>();
            Assert.True(selector.WaypointItems.First(i => i.WaypointType == WaypointType.Catch).WaypointOn);
            Assert.Equal(selector.WaypointItems.Select(i => i.Name).Distinct(), selector.WaypointItems.Select(i => i.Name)); // each type once
            await Do("screen");
            await Do($"tap WaypointItemToggledCommand #{Row("Toggle All")}", "tap HistoricWaypointSelectorViewModel.CloseCommand");
            await WaitFor(() => App.Current?.ViewModel is FishMapViewModel, "the map again");
            Assert.All(selector.WaypointItems, i => Assert.False(i.WaypointOn));
            Assert.False(Current<FishMapViewModel>().ShowHistoricalWaypoints);
        }
    }
}
