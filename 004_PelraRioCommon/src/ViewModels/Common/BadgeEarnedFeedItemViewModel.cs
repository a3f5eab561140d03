/*
 * Wraps a badge-earned feed entry for display. The constructor derives the badge, its icon, a
 * colour and a caption from the feed model and the brand that was already looked up. The details
 * command opens the badge screen for that brand and level. The discussion parameters carry the
 * same badge data, so a discussion view can show the badge too.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using JalvoTro.Shared.Badges;
using JalvoTro.Web.Api.Models.Feed;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Discussion;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using MvvmCross.Commands;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.Common
{
    public class BadgeEarnedFeedItemViewModel : FeedItemViewModel
    {
        public int Level { get; }
        public Brand Brand { get; }
        public string Name { get; }
        private BadgeType BadgeType { get; }
        public string BadgeIcon { get; }
        public Badge Badge { get; }
        public Color BadgeBackgroundColor { get; }
        public IMvxAsyncCommand ShowBadgeDetailsCommand => new MvxAsyncCommand(ShowBadgeDetails);

        public BadgeEarnedFeedItemViewModel(BadgeEarnedFeedItemModel badgeEarnedFeedItemModel, ProfileImageViewModel profileImageViewModel, string userName,
            Brand brand, FeedControlsGroupViewModel.FeedTypeEnum feedType) : base(profileImageViewModel, badgeEarnedFeedItemModel, userName, feedType)
        {
            Level = badgeEarnedFeedItemModel.Level;
            Brand = brand;
            // For badge items the feed model's EntityId is read as the badge type, and the same
            // cast feeds LevelName below, so Name and Badge always describe the same type.
            BadgeType = (BadgeType)badgeEarnedFeedItemModel.EntityId;
            Badge = new Badge(BadgeType);
            BadgeIcon = Badge.IconName;
            // The background colour comes from the brand's BadgeForegroundColor, not from the
            // badge itself, so every badge of one brand shares it.
            BadgeBackgroundColor = Brand.BadgeForegroundColor.ToColor();
            // The caption reads "Earned the", then the brand name, then the level name LevelName
            // gives for this type and level, then "badge".
            Name = $"Earned the {Brand.Name} {JalvoTro.Shared.Badges.BadgeLevels.LevelName((BadgeType)badgeEarnedFeedItemModel.EntityId, Level)} badge";
        }

        private async Task ShowBadgeDetails()
        {
            // The bundle holds exactly one entry: a UserBadge rebuilt from this item's brand,
            // level and type, paired with that brand's themed experience.
            var badgeEarnedBundle = new BadgeEarnedBundle(
                new Dictionary<UserBadge, ThemedExperienceData>
                {
                    {
                        new UserBadge
                        {
                            Brand = Brand,
                            Level = Level,
                            Type = BadgeType
                        },
                        ThemedExperienceData.ThemedExperienceForBrand(Brand)
                    }
                },
                false);

           await  NavigationService.Navigate<BadgeEarnedViewModel, BadgeEarnedBundle>(badgeEarnedBundle);
        }

        protected override DiscussionParams CreateDiscussionParams()
        {
            return new DiscussionParams(FeedItemId, ImagePath, TotalBumps, BumpedByUser, DisplayName, FeedItemDate,
                ProfileImageViewModel, Name, true, Badge, BadgeType, BadgeIcon, BadgeBackgroundColor, Brand, Level, TotalComments);
        }
    }
}
