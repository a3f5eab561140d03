/*
 * Fills a flat list of challenge rows for subclasses that supply the challenges and the user's
 * participations. Initialize shows a progress indicator and awaits both loads one after the other.
 * It then pairs each challenge with its participation and swaps in the whole collection in one
 * step.
 */
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Challenges
{
    public abstract partial class ChallengeListViewModel : ViewModelBase
    {
        #region Fields

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        #endregion

        #region Properties

        public MvxObservableCollection<ChallengeListItemViewModel> Challenges { get; set; } = new MvxObservableCollection<ChallengeListItemViewModel>();

        #endregion

        #region Methods

        protected abstract Task<System.Collections.Generic.IReadOnlyCollection<Challenge>> LoadChallenges();

        protected abstract Task<System.Collections.Generic.IReadOnlyCollection<Participation>> LoadChallengeParticipation();

        public async override Task Initialize()
        {
            InvokeShowProgress("Loading...", null);

            try
            {
                var challenges = await LoadChallenges();
                var participations = await LoadChallengeParticipation();

                //Select Challenge items.
                var clvmItems = challenges.Select(c => new ChallengeListItemViewModel(c, participations.FirstOrDefault(p => p.ChallengeId == c.Id), _mediaService));

                // Each challenge takes the first participation with a matching ChallengeId; one
                // with no match gets a row with Accepted false. The lazy Select runs only when
                // ReplaceWith enumerates it.
                Challenges.ReplaceWith(clvmItems);
            }
            finally
            {
                // Runs even when a load throws, so the progress indicator is always hidden; the
                // exception still propagates.
                InvokeHideProgress();
            }
        }

        #endregion
    }
}
