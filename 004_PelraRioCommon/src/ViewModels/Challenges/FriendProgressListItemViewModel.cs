/*
 * Row in a challenge's participant list showing one participant's name, photo, catch count and
 * progress bar, built entirely from a server participation model. The isSelf flag, inverted into
 * _isFriendProgress, routes both commands. For a friend, the profile command opens that user's
 * profile, and the catches command fetches their catches for this challenge before opening the
 * friend progress screen. For the local user, they open the local profile and the own-progress
 * screen. The row also listens for app palette changes so that bindings to ColorPalette are
 * refreshed.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Catch;
using JalvoTro.Web.Api.Models.Profile;
using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ChallengeParticipationModel = JalvoTro.Web.Api.Models.Tournaments.ChallengeParticipationModel;

namespace PelraRio.Common.ViewModels.Challenges
{
    public partial class FriendProgressListItemViewModel : MvxNotifyPropertyChanged
    {
        protected readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        /// <summary>
        /// Raising a change for ColorPalette makes bindings re-read it, and the getter resolves the
        /// current palette anew on each read.
        /// </summary>
        protected virtual void AppPaletteChanged(object sender, Type type) => RaisePropertyChanged(nameof(ColorPalette));
        
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        JalvoTro.Web.Api.Models.Profile.ProfileModel _friend;
        bool _isFriendProgress;

        public Challenge Challenge { get; }
        public Participation Participant { get; }
        public string Name { get; private set; }
        public double CompletionPercent { get; private set; }

        public ProfileImageViewModel ProfileImageViewModel { get; }

        public MvxAsyncCommand ViewCatchesCommand => new MvxAsyncCommand(ViewCatches);
        public MvxAsyncCommand ViewProfileCommand => new MvxAsyncCommand(ViewProfile);

        public string CountLabelText { get; private set; }
        System.Drawing.Color _progressBarColor;
        public System.Drawing.Color ProgressBarColor
        {
            get => _progressBarColor;
            set => SetProperty(ref _progressBarColor, value);
        }

        public FriendProgressListItemViewModel(bool isSelf, Challenge challenge, ChallengeParticipationModel model)
        {
            var isExpert = model.Participant.IsExpert;

            ProfileImageViewModel = new ProfileImageViewModel(model.Participant.UserId, model.Participant.ProfilePhoto, false, ProfileImageType.FriendsList, isExpert, model.Participant.LiveTripUrl, ViewProfileCommand);
            // The field is seeded with the palette's primary colour and is then replaced through
            // the setter with the challenge-specific colour a few lines below.
            _progressBarColor = ColorPalette.PrimaryColor;
            Challenge = challenge;
            // Participant is the domain form of the server model, tied to this challenge, and is
            // what both progress screens receive.
            Participant = model.ToDomain(challenge);

            _isFriendProgress = !isSelf;
            _friend = model.Participant;
            
            Name = model.Participant.FormattedFirstAndLastName;
            // Completion and the count label come from server values here, whereas the friend
            // progress screen recomputes them from the catch list.
            CompletionPercent = model.CompletionPercent;
            ProgressBarColor = ChallengeProgressViewModel.GetProgressColor(challenge, Participant);
            CountLabelText = $"{model.Catches} of {challenge.TargetCatchCount} Catches";

            AppColorPaletteExtensions.ColorPaletteChanged += AppPaletteChanged;
        }

        Task ViewProfile()
        {
            if (_isFriendProgress)
            {
                return NavigationService.Navigate<OtherUserProfileViewModel, string>(_friend.UserId.ToString());
            }

            return NavigationService.Navigate<LocalUserProfileViewModel>();
        }

        Task ViewCatches()
        {
            if (_isFriendProgress)
            {
                return ViewFriendCatches();
            }

            return ViewMyCatches();
        }

        protected async Task<bool> ViewFriendCatches()
        {
            var getCatches = await _apiService.GetParticipatingCatches(_friend.UserId, Challenge.Id);

            // A failed request falls back to an empty array, so the progress screen still opens
            // and shows zero catches.
            var catches = getCatches.Success ? getCatches.Payload : new CatchModelV3[] { };

            var param = new FriendChallengeProgressParams(_friend.UserId.ToString(), Participant, catches);

            return await NavigationService.Navigate<FriendChallengeProgressViewModel, FriendChallengeProgressParams>(param);
        }

        protected Task ViewMyCatches()
        {
            // Only the participation is passed; the own-progress screen receives no user id or
            // catches.
            var param = new MyChallengeProgressParams(Participant);

            return NavigationService.Navigate<MyChallengeProgressViewModel, MyChallengeProgressParams>(param);
        }
    }
}
