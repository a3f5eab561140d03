/*
 * Wraps a challenge-accepted or challenge-completed feed entry. The feed builds it with a ready
 * caption and the challenge it already looked up. InitializeChildViewModel then swaps in the
 * challenge's image if the media service finds it. The details command and the discussion
 * parameters both reuse that same Challenge.
 */
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Feed;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.Discussion;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.Common
{
    public class ChallengesFeedItemViewModel : FeedItemViewModel
    {
        private readonly MediaService _mediaService;
        public string Name { get; }
        public Challenge Challenge { get; }
        public IMvxAsyncCommand ShowChallengeDetailsCommand => new MvxAsyncCommand(ShowChallengeDetails);

        public ChallengesFeedItemViewModel(string name, ProfileImageViewModel profileImageViewModel, FeedItemModel feedItemModel,
            string userName, Challenge challenge, FeedControlsGroupViewModel.FeedTypeEnum feedType) : base(profileImageViewModel, feedItemModel, userName, feedType)
        {
            // Resolved from the IoC container when the item is built, so MediaService must already
            // be registered at that point.
            _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
            Name = name;
            Challenge = challenge;
        }

        public async Task InitializeChildViewModel()
        {
            // Only a successful lookup replaces ImagePath; on failure the value set by the base
            // class stays. The feed starts this without awaiting it, so the image can arrive after
            // the item is already listed.
            var challengeLogoImgPathResponse = await _mediaService.GetAnglrPhotoPath(Challenge.ImageUrl);
            if (challengeLogoImgPathResponse.Success)
            {
                ImagePath = challengeLogoImgPathResponse.Payload;
            }
        }

        private async Task ShowChallengeDetails()
        {
            var challengeDetailsBundle = new MyChallengeDetailsBundle
            {
                Challenge = Challenge
            };

            // The bundle carries the full Challenge object, so the details screen opens without
            // looking the challenge up again.
            await NavigationService.Navigate<MyChallengeDetailsViewModel, MyChallengeDetailsBundle>(challengeDetailsBundle);
        }

        protected override DiscussionParams CreateDiscussionParams()
        {
            return new DiscussionParams(FeedItemId, ImagePath, TotalBumps, BumpedByUser, DisplayName, FeedItemDate,
                ProfileImageViewModel, Name, true, Challenge, TotalComments);
        }
    }
}
