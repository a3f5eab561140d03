using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using ApiServer;
using MvvmCross;
using Newtonsoft.Json.Linq;
using PelraRio;
using PelraRio.LocalStorage;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using SkiaSharp;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>O. Sync: the heartbeat's pulse and the unsynced-data screen.</summary>
    public class SyncJobs : TripJobTestBase
    {
        [Fact]
        public async Task O1_BackgroundSyncBringsDownATripLoggedElsewhere()
        {
            await SignedIn();
            // The same angler logs a trip on another device.
            var start = DateTimeOffset.Now.AddDays(-2);
            var posted = await Mvx.IoCProvider.Resolve<ApiService>().PostTrip(new JalvoTro.Web.Api.Models.Trip.TripModelForCreate
            {
                LocationName = "From the other phone", TripStart = start, TripEnd = start.AddHours(2), LastUpdated = DateTimeOffset.Now,
                Latitude = 35.05m, Longitude = -85.31m, Permissions = Permissions.Private, Participants = new Guid[0], Platform = "iOS",
            });
            Assert.True(posted.Success, posted.FailureMessage);

            await Pulse();
            Assert.NotNull(await Eventually(() => TripData.GetTrips(100, 0).Payload.FirstOrDefault(t => t.Name == "From the other phone")));
        }

        [Fact]
        public async Task O1_EndingATripStartsAPulseAtOnce()
        {
            await OnTheMap();
            await StartTrip("Ended here");
            // Meanwhile the same angler logs a trip on another device; no pulse by hand: ending this trip starts one.
            var start = DateTimeOffset.Now.AddDays(-1);
            Assert.True((await Mvx.IoCProvider.Resolve<ApiService>().PostTrip(new JalvoTro.Web.Api.Models.Trip.TripModelForCreate
            {
                LocationName = "From the tablet", TripStart = start, TripEnd = start.AddHours(1), LastUpdated = DateTimeOffset.Now,
                Latitude = 35.05m, Longitude = -85.31m, Permissions = Permissions.Private, Participants = new Guid[0], Platform = "iOS",
            })).Success);
            await Do("location 35.052 -85.308");
            await EndTrip();
            Assert.NotNull(await Eventually(() => TripData.GetTrips(100, 0).Payload.FirstOrDefault(t => t.Name == "From the tablet")));
            // The trip, uploaded at its start, reaches the server again with its end.
            Assert.NotNull(await Eventually(() => ServerTrip("Ended here") is JObject t && (DateTimeOffset?)t["TripEnd"] != null ? t : null));
        }

        [Fact]
        public async Task O1_APhotoOver1024PxReachesTheServerScaledDown()
        {
            await SignedIn();
            // A photo of 1600 x 1200 px among the angler's files, as a catch's photo is kept, sent as the image sync sends it.
            var name = $"{Guid.NewGuid()}.jpg";
            File.Move(TestPhotos.Write("large", 1600, 1200), Path.Combine(FileManager.GetUserDataPath(), name));
            var sent = await Mvx.IoCProvider.Resolve<ApiService>().UploadUserMediaFile(name);
            Assert.True(sent.Success, sent.FailureMessage);
            using (var received = SKBitmap.Decode(Server.Files[(LoginManager.UserId, name)]))
                Assert.Equal((1024, 768), (received.Width, received.Height));
        }

        [Fact]
        public async Task O2_SeeOrForceUnsyncedData()
        {
            await LogTrip("Waiting to sync");
            await Tab(BottomNavBarTab.Profile);
            await Do("tap ShowSettingsCommand", "tap ViewUnsyncedDataCommand");
            var unsynced = Current<UnsyncedDataViewModel>();
            await Do("tap RefreshDataCommand");
            // The pulse has run and the list is what the local database still holds unsynced.
            Assert.NotNull(await Eventually(() => !unsynced.IsLoadingData ? unsynced : null));
            var left = Mvx.IoCProvider.Resolve<LocalDataService>().GetUnsyncedEntities().Payload.Select(e => e.ToString());
            Assert.Equal(left, unsynced.UnsyncedEntities.Select(e => e.Name));
            Assert.NotNull(ServerTrip("Waiting to sync"));
        }
    }
}
