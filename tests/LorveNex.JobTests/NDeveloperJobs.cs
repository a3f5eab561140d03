/*
 * Covers developer tools: clearing badges from the Testing settings, and restoring the local
 * database from a server backup through a deep link. The restore test relies on its order of
 * steps. It queues an upload request on the server's user record, waits for the next pulse to
 * store a backup, logs a trip after the backup, and then opens the restore link. The trip's
 * absence afterwards shows that the older backup replaced the database.
 */
using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using MvvmCross;
using PelraRio;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.DeveloperTools;
using PelraRio.Common.ViewModels.Settings;
using Xunit;

namespace LorveNex.JobTests
{
    public class DeveloperJobs : TripJobTestBase
    {
        [Fact]
        public async Task N1_TestingSettingsClearBadges()
        {
            await SignUpNewAngler("tester");
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");

            await TapRow("Testing");
            Current<TestingSettingsViewModel>();
            await TapRow("Clear Badges");

            // The dialog confirms the clearing, and the badge service then returns no badges at
            // all.
            Assert.Equal("Badges cleared successfully", DialogMessage());
            Assert.Empty(Mvx.IoCProvider.Resolve<UserBadgeDataService>().GetAllBadges().Payload);
        }

        [Fact]
        public async Task N2_RestoreTheDatabaseFromAServerBackup()
        {
            await SignedIn();
            // Support asks for the angler's database: the next pulse uploads it.
            Server.Users[LoginManager.UserId].User.UploadDbRequestQueued = true;
            // Pulse runs the app's periodic sync. Because the upload request is queued, that sync
            // uploads the database file.
            await Pulse();
            // Eventually retries until the angler's first stored file name is non-null. Because
            // the angler has uploaded nothing else, that file is the backup.
            var backup = await Eventually(() => Server.Files.Keys.Where(k => k.Owner == LoginManager.UserId).Select(k => k.Name).FirstOrDefault());
            // The request is cleared once the backup exists.
            Server.Users[LoginManager.UserId].User.UploadDbRequestQueued = false;
            Assert.EndsWith(".db3", backup);
            // The trip is logged after the backup, so the backup does not contain it and the
            // restore must remove it.
            await LogTrip("After the backup");
            Assert.NotEmpty(TripData.GetTrips(100, 0).Payload);

            // The developer's restore link, with the backup's name as id (the example's config is no store one).
            await Do($"link https://links-site.example/restoredatabase?id={backup}");
            await Eventually(() => App.Current?.ViewModel as RestoreDatabaseViewModel);
            // Awaiting the restore screen's initialization makes sure the restore has finished
            // before the trips are read.
            await Current<RestoreDatabaseViewModel>().InitializeTask.Task;
            Assert.Empty(TripData.GetTrips(100, 0).Payload);
        }
    }
}
