/*
 * Lists the users who fist-bumped one feed item. The parameter class carries only that item's id.
 * Prepare stores the id, and Initialize fetches the bumpers from the API. Each bumper is wrapped
 * in an AnglerItemViewModel with its live badge turned off, and the list is sorted by display
 * name.
 */
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Discussion
{


    public class UserListofFistBumpParams
    {
        public long FeedItemId { get; }
        public UserListofFistBumpParams(long feedItemId)
        {
            FeedItemId = feedItemId;
        }
    }
    public class UserListofFistBumpViewModel : ViewModelBase, IMvxViewModel<UserListofFistBumpParams>
    {

        readonly ApiService _apiService = MvvmCross.Mvx.IoCProvider.Resolve<ApiService>();
        long _feedItemId;

        /// <summary>
        /// Every item in the list is created with this image type, minimal by default.
        /// </summary>
        public ProfileImageType ProfileImageType { get; set; } = ProfileImageType.ShowMinimal;


        MvxObservableCollection<AnglerItemViewModel> _anglers = new MvxObservableCollection<AnglerItemViewModel>();

        public MvxObservableCollection<AnglerItemViewModel> Anglers
        {
            get => _anglers;
            private set => SetProperty(ref _anglers, value);
        }



        /// <summary>
        /// Runs after Prepare, so _feedItemId is already set. A failed request or an empty payload
        /// adds nothing and leaves the list empty.
        /// </summary>
        public override async Task Initialize()
        {
            var friendItemResult = await _apiService.GetBumpers(_feedItemId);

            if (friendItemResult.Success)
            {
                if (friendItemResult.Payload.Any())
                {
                    // Appends to the existing collection instead of replacing it. The sort by
                    // display name happens after wrapping, so it uses each item's DisplayName.
                    Anglers.AddRange(friendItemResult.Payload.Select(p => new AnglerItemViewModel(p, ProfileImageType) { EnableLiveBadge = false }).OrderBy(x => x.DisplayName));

                }
            }
        }

        public void Prepare(UserListofFistBumpParams parameter)
        {
            _feedItemId = parameter.FeedItemId;
        }
    }
}
