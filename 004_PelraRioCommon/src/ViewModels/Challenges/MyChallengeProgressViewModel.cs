/*
 * Shows the signed-in angler's progress in one challenge: the qualifying catches as photo tiles,
 * the catch counts, the completion percent and the progress bar color. Prepare stores the
 * participation, and UpdateProgress does nothing until then. UpdateProgress first has the
 * challenge service recompute progress, then builds tiles from the participation's catch
 * waypoints. If those cannot be loaded, it falls back to the challenge's qualifying catches.
 * Refreshes are serialized through an async lock, and opening a catch's details ends with another
 * refresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common;
using PelraRio.Common.Adapters;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Trips;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class MyChallengeProgressViewModel : ChallengeProgressViewModelEx,
        MvvmCross.ViewModels.IMvxViewModel<MyChallengeProgressParams>
    {
        readonly CurrentGearService _currentGearService = Mvx.IoCProvider.Resolve<CurrentGearService>();
        readonly ISpeciesDataService _speciesDataService = Mvx.IoCProvider.Resolve<ISpeciesDataService>();

        readonly ChallengeDataService _challengeService = Mvx.IoCProvider.Resolve<ChallengeDataService>();

        readonly WaypointDataService _waypointDataService = Mvx.IoCProvider.Resolve<WaypointDataService>();

        /// <summary>
        /// Held for the whole of UpdateProgress so that overlapping refreshes do not write the
        /// bound properties at the same time.
        /// </summary>
        readonly AsyncLock _updateProgressLock = new AsyncLock();

        Participation _participation;

        public void Prepare(MyChallengeProgressParams parameter)
        {
            _participation = parameter.Participation;
        }

        protected override async Task CatchSelected(TripPhotoItemViewModel vm)
        {
            // On a failed lookup the error is logged, and neither navigation nor a refresh
            // happens.
            var waypointResult = WaypointDataService.GetWaypoint((int)vm.WaypointId);

            if (waypointResult.Failure)
            {
                LoggingService.LogException(new ChallengeProgressException($"Failed to load waypoint {vm.WaypointId}: {waypointResult.FailureMessage}"));

                return;
            }

            var waypoint = waypointResult.Payload;

            var navigationAdapter = new WaypointDetailsNavigationAdapter();

            await navigationAdapter.Navigate(waypoint);

            // Everything good? Refresh the view
            UpdateProgress(true);
        }

        protected override async void UpdateProgress(bool waitForLock = true)
        {
            if (_participation == null)
            {
                return;
            }

            try
            {
                // With waitForLock false the token starts out cancelled, so the lock call does not
                // queue behind a running refresh. The resulting OperationCanceledException is
                // swallowed below and this refresh is skipped.
                var cancellationToken = new CancellationToken(!waitForLock);
                using var _ = await _updateProgressLock.LockAsync(cancellationToken);

                // Let the challenge service determine if the catch qualifies
                var isChallengeComplete = await _challengeService.UpdateProgress(_participation, default(CancellationToken));

                var waypointsResult = _waypointDataService.GetWaypoints(_participation.CatchWaypointIds);
                var waypoints = waypointsResult.Success
                    ? waypointsResult.Payload
                    : _challengeService.GetQualifyingCatches(_participation.Challenge);

                // Catches without a photo file use the waypoint's generic image and no image name;
                // catches with one point at the file under the user data folder.
                var waypointViewModels = waypoints.Select(w => new
                    TripPhotoItemViewModel(
                        w.Id.Value, string.IsNullOrWhiteSpace(w.PhotoFileName) ?
                                                        w.GetWaypointsImage() : Path.Combine(FileManager.GetUserDataPath(), w.PhotoFileName),
                                            string.IsNullOrWhiteSpace(w.PhotoFileName) ? null : w.GetImageName(),
                                            w.GetCustomName(
                                                CatchDataService,
                                                _speciesDataService,
                                                WaypointDataService,
                                                _currentGearService
                                                )
                                            ));

                Waypoints = new System.Collections.Generic.List<TripPhotoItemViewModel>(waypointViewModels);

                TargetCatchCount = _participation.Challenge.TargetCatchCount;
                // Counts the tiles actually loaded, so with 2 waypoints and a target of 5 the
                // label reads "2 of 5 Catches".
                CurrentCatchCount = waypoints.Count();

                // The percent comes from the participation as updated above, not from the two
                // counts.
                CompletionPercent = _participation.CompletionPercent;

                ProgressBarColor =
                    ChallengeProgressViewModel.GetProgressColor(_participation.Challenge, _participation);

                CountLabelText = $"{CurrentCatchCount} of {TargetCatchCount} Catches";
            }
            catch (OperationCanceledException)
            {

            }
        }
    }
}
