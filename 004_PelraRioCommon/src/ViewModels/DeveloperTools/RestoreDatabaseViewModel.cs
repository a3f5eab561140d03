/*
 * Fetches a database backup named by the id in a restore deep link, replaces the local database
 * with its data, runs migrations and restarts image sync when that service is registered. Init
 * must store the file name before Initialize calls RestoreDatabase. Failed requests are logged. If
 * the view is destroyed mid-request, the resulting cancellation ends the work quietly.
 */
using System.Threading.Tasks;
using PelraRio.Common.AppStart;
using PelraRio.Common.Services.Sync;
using MvvmCross;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

// Followed only where the config's EnableDatabaseRestoreDeepLink is on (ZaldevanNavigationService).
[assembly: MvxNavigation(typeof(PelraRio.Common.ViewModels.DeveloperTools.RestoreDatabaseViewModel), ZaldevanNavigationService.LinkPrefix + @"/restoredatabase/?\?id=(?<id>[^&#]+)$")]

namespace PelraRio.Common.ViewModels.DeveloperTools
{
    public class RestoreDatabaseViewModel : ViewModelBase
    {
        string _databaseFileName;

        public string Title => "RESTORE DATABASE";

        /// <summary>
        /// Receives the id captured by the deep link pattern. It is used both as the backup's name
        /// in the API request and in the log messages.
        /// </summary>
        public void Init(string id)
        {
            _databaseFileName = id;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await RestoreDatabase();
        }

        private async Task RestoreDatabase()
        {
            try
            {
                var dataRequest = await ApiService.GetDataForDatabaseBackup(_databaseFileName, ViewDestroyedCancellationTokenSource.Token);

                if (dataRequest.Success)
                {
                    // The replace result is checked only after migrations and image sync, so those
                    // steps run even when writing the data to disk failed.
                    ServiceResult replaceRequest = LocalDataService.ReplaceLocalDatabase(dataRequest.Payload);

                    App.RunMigrations();

                    // Image sync restarts only when an ImageSyncService is registered; otherwise
                    // this step is skipped.
                    if (Mvx.IoCProvider.TryResolve<ImageSyncService>(out ImageSyncService imageSyncService))
                    {
                        await imageSyncService.Start();
                    }

                    if (replaceRequest.Failure)
                    {
                        LoggingService.LogServiceResult(replaceRequest, $"error writing data from {_databaseFileName} to disk");
                    }
                }
                else
                {
                    LoggingService.LogServiceResult(dataRequest, $"error getting data for database file {_databaseFileName}");
                }
            }
            catch (System.OperationCanceledException)
            {
                // This is actually okay. It just means that the View is destroyed by MvvmCross
                // before the above awaits return.
            }
        }
    }
}
