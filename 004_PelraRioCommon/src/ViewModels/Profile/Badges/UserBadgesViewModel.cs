/*
 * Shows a user's badges on a profile tab, grouped by brand and passing a maximum badge count of 3
 * to each group. For the signed-in user the badges come from UserBadgeDataService. For another
 * user they arrive as API models through Prepare, which maps each one to a domain badge via
 * BrandDataService and drops those whose brand lookup fails. Both paths append to
 * BadgeGroupItemViewModels, and that collection's content decides HasData, which in turn decides
 * whether an empty state is shown.
 */
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Profile.Badges
{
    public class UserBadgesViewModel : BaseProfileChildViewModel, IMvxViewModel<UserBadgesViewModel.Params>
    {
        public class Params : BaseProfileChildViewModel.Params
        {
            public UserBadgeModel[] Badges { get; }

            public Params(Guid userId, bool isSelf, bool isFriend, string displayName, UserBadgeModel[] badges) : base(userId, isSelf, isFriend, displayName)
            {
                Badges = badges.SafeToArray();
            }
        }

        public string Title => "Badges";

        #region services

        private readonly UserBadgeDataService UserBadgeDataService;
        private readonly BrandDataService BrandDataService;

        #endregion

        #region properties

        private UserBadge[] _badges;

        /// <summary>
        /// Groups are only built from non-empty groupings, so any entry here means at least one
        /// badge was loaded.
        /// </summary>
        protected override bool HasData => BadgeGroupItemViewModels.Any();

        private MvxObservableCollection<BadgeGroupItemViewModel> _badgeGroupItemViewModels;
        public MvxObservableCollection<BadgeGroupItemViewModel> BadgeGroupItemViewModels
        {
            get => _badgeGroupItemViewModels;
            set => SetProperty(ref _badgeGroupItemViewModels, value);
        }

        protected override EmptyProfileStateViewModel MyEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            IntroText = "Go Fishing!",
            Content = "You haven’t logged any fishing activity yet.  Get on the water and earn some badges!"
        };

        /// <summary>
        /// Built anew on each read, so DisplayName is read at access time.
        /// </summary>
        protected override EmptyProfileStateViewModel OtherEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            IntroText = "Uh Oh!",
            Content = $"{DisplayName} hasn't earned any badges yet."
        };
        #endregion

        #region construction

        /// <summary>
        /// Services are resolved from the MvvmCross container rather than passed in, so both must
        /// be registered before this view model is constructed.
        /// </summary>
        public UserBadgesViewModel()
        {
            // Services
            UserBadgeDataService = Mvx.IoCProvider.Resolve<UserBadgeDataService>();
            BrandDataService = Mvx.IoCProvider.Resolve<BrandDataService>();

            // Collections
            _badgeGroupItemViewModels = new MvxObservableCollection<BadgeGroupItemViewModel>();
        }

        #endregion

        #region mvx overrides

        protected override Task LoadLocalUserData()
        {
            try
            {
                var maxBadgeRequest = UserBadgeDataService.GetAllMaxBadges();
                // Only the payload is checked, not a success flag; a null or empty payload adds
                // nothing.
                if (maxBadgeRequest.Payload?.Any() == true)
                {
                    // Example: badges for brands A, A and B give two groups, and each group takes
                    // its brand from its first badge. AddRange appends to whatever is already in
                    // the collection.
                    BadgeGroupItemViewModels.AddRange(maxBadgeRequest.Payload.GroupBy(b => b.Brand.Id)
                        .Where(g => g.Any())
                        .Select(g => new BadgeGroupItemViewModel(g.First().Brand, g, maxBadgeCount: 3)));
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Cancellation is ignored silently; any other exception is logged, and the
                // collection keeps whatever was added before it.
                LoggingService.LogException(ex, $"Error loading badges for local user");
            }

            return Task.CompletedTask;
        }

        protected override Task LoadOtherUserData()
        {
            // _badges is filled in Prepare, where entries whose brand lookup failed were already
            // removed.
            BadgeGroupItemViewModels.AddRange(_badges
                .GroupBy(b => b.Brand.Id)
                .Where(g => g.Any())
                .Select(g => new BadgeGroupItemViewModel(g.First().Brand, g, maxBadgeCount: 3)));

            return Task.CompletedTask;
        }

        public void Prepare(Params parameter)
        {
            base.Prepare(parameter);

            // Example: three API badges, one of them with an unknown BrandId, yield a two-element
            // _badges array. base.Prepare runs first so the inherited user parameters are set.
            _badges = parameter.Badges.Select(bModel => MapApiBadgeToDomain(bModel)).Where(badge => badge != null).ToArray();
        }
        #endregion

        #region private helpers  

        private UserBadge MapApiBadgeToDomain(UserBadgeModel apiModel)
        {
            // Returns null when the brand lookup fails, and Prepare filters those nulls out.
            var brandS = BrandDataService.Get(apiModel.BrandId);
            if (brandS.Failure) return null;

            var domainModel = new UserBadge
            {
                Brand = brandS.Payload,
                Type = apiModel.Type,
                Earned = apiModel.Earned,
                Level = apiModel.Level
            };

            return domainModel;
        }
        #endregion
    }
}
