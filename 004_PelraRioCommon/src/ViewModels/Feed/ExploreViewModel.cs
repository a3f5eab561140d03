/*
 * Loads the challenges for the explore screen. LoadChallenges fetches the active challenges and
 * the user's participations and pairs each challenge with its matching participation. It then
 * sorts them by end time and replaces the whole Challenges collection, whose setter also notifies
 * ShowChallenges. An async lock makes overlapping loads run one at a time.
 */
using System;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.Common;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace PelraRio.Common.ViewModels.Feed
{
    public class ExploreViewModel : ViewModelBase
    {
        private readonly ChallengeDataService _challengeDataService = Mvx.IoCProvider.Resolve<ChallengeDataService>();
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private readonly AsyncLock _challengesLock = new AsyncLock();
        private MvxObservableCollection<ChallengeListItemViewModel> _challenges = new MvxObservableCollection<ChallengeListItemViewModel>();

        public IMvxCommand RefreshChallengesCommand => new MvxCommand(() =>
        {
        });
        /// <summary>
        /// Raised when Challenges is replaced, so bindings are notified of a new value.
        /// </summary>
        public bool ShowChallenges => Challenges.Any();
        
        public ChallengeListItemViewModel ChallengeListItemView { get; set; }
        public MvxObservableCollection<ChallengeListItemViewModel> Challenges
        {
            get => _challenges;
            set
            {
                // ShowChallenges is only re-raised when SetProperty reports a different
                // collection; assigning the same instance raises nothing.
                if (SetProperty(ref _challenges, value))
                    RaisePropertyChanged(nameof(ShowChallenges));
            }
        }

        public async Task LoadChallenges(CancellationToken cancelToken = default)
        {
            // Waiting for the lock can be cancelled through the token, and the using block
            // releases the lock on return or exception.
            using (await _challengesLock.LockAsync(cancelToken))
            {
                // Checked again after the lock is acquired, because the token may have been
                // cancelled while an earlier load held the lock.
                cancelToken.ThrowIfCancellationRequested();

                var allChallenges = _challengeDataService.GetActiveChallenges();
                // On either failure the result is logged and Challenges keeps its previous
                // contents.
                if (allChallenges.Failure)
                {
                    LoggingService.LogServiceResult(allChallenges,"Failed to get active challenges");
                    return;
                }

                var participationResults = _challengeDataService.GetParticipatingChallenges();
                if (participationResults.Failure)
                {
                    LoggingService.LogServiceResult(participationResults, "Failed to get active challenges");
                    return;
                }

                var participations = participationResults.Payload;

                // A challenge with no matching participation gets null for it, and challenges that
                // end sooner come first.
                Challenges = allChallenges.Payload
                    .Select(c => new ChallengeListItemViewModel(
                        c,
                        participations.FirstOrDefault(p => p.ChallengeId == c.Id),
                        _mediaService))
                    .OrderBy(c => c.Challenge.End)
                    .SafeToObservableCollection();
            }
        }
    }
}
