/*
 * Backs the header of a user profile, holding the name, handle, counts, cover and profile images,
 * and friendship controls. The constructor sets IsSelf by comparing the logged-in user id with the
 * profile's id. That flag decides whether the settings, find-friends, photo and friend-request
 * buttons show. The constructor also builds the cover photo, profile image and relationship child
 * view models. InitializeChildViewModel must then be awaited so the relationship can load. The
 * commands open friend search, a friends list, or an embedded web view of the live trip URL.
 */
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Common.ViewModels.Profile.Friends;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Profile.Header
{
    public class UserProfileHeaderViewModel : ViewModelBase
    {
        /// <summary>
        /// True when LiveTripUrl has any non-whitespace text. Only PhotoCommand reads it.
        /// </summary>
        private bool IsLive => !String.IsNullOrWhiteSpace(LiveTripUrl);

		private CoverPhotoViewModel _coverPhotoViewModel;
        /// <summary>
        /// Resolved from the MvvmCross IoC container when the instance is built, so MediaService
        /// must be registered before any header is created.
        /// </summary>
        protected PelraRio.Common.Services.Media.MediaService MediaService = Mvx.IoCProvider.Resolve<MediaService>();


        public ProfileImageViewModel ProfileImageViewModel { get; set; }
        public EditUserProfileViewModel EditUserProfileViewModel { get; set; }
        public Guid UserId { get; private set; }
        
        public string LiveTripUrl { get; set; }
        public RelationshipViewModel Relationship { get; set; }
        public CoverPhotoViewModel CoverPhotoViewModel 
        { 
            get => _coverPhotoViewModel; 
            set
            {
                SetProperty(ref _coverPhotoViewModel, value);
            }
        }

        /// <summary>
        /// A new command is returned on each read. It only forwards to ShowFindFriendView.
        /// </summary>
        public IMvxAsyncCommand FindFriendCommand => new MvxAsyncCommand(con);
        async Task con()
        {
            await ShowFindFriendView();
        }

        public IMvxAsyncCommand SeeAllFriendsCommand => new MvxAsyncCommand(async () =>
        {
            var title = "Friends";
            // Your own profile gets "My Friends". Any other profile gets "Friends" plus an
            // OtherUserInfo holding its display name and friend flag. For your own profile that
            // value stays null.
            if (IsSelf)
            {
                title = "My Friends";
            }
            FriendsViewParams.OtherUserInfo otherUser = null;
            if (!IsSelf)
            {
                otherUser = new FriendsViewParams.OtherUserInfo(DisplayName,
                                                                IsFriend);
            }
            var friendsViewParams = new FriendsViewParams(title,
                                                          UserId,
                                                          true,
                                                          true,
                                                          false,
                                                          false,
                                                          otherUser);

            // Navigates to the friends list for UserId. The four boolean flags above are passed by
            // position, so their order must match the FriendsViewParams constructor.
            await this.ShowViewModelAsync<FriendsViewModel, FriendsViewParams>(friendsViewParams);
        });
        async Task ShowFindFriendView()
        {
            await this.ShowViewModelAsync<FindFriendViewModel>();
        }

        protected override void AppPaletteChanged(object sender, Type type)
        {
            base.AppPaletteChanged(sender, type);
             
            // Forwards the palette change so the relationship controls restyle. Relationship is
            // set in the constructor, so it is non-null unless it is replaced later.
            Relationship.AppPaletteChanged();
        }

        public string TripsSubTitleLabel => "Trips";
        public string CatchesSubTitleLabel => "Catches";
        public string FriendsSubTitleLabel => "Friends";
        public string FindFriendsLabel => "Find Friends";

        public bool ShowSettingsButton => IsSelf;
        public bool ShowFindFriendsButton => IsSelf;
        public bool ShowRequestFriendButton => !IsSelf;


        private string _name;
        /// <summary>
        /// When the name is longer than 20 characters, only its first word is kept.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Null becomes empty. For example, "Lake Trout Fishing Club Team" (28 characters)
                // becomes "Lake". A single word over 20 characters is kept whole, because Split
                // returns it as the only element.
                var name = value ?? string.Empty;
                if (name.Length > 20)
                {
                    var split = name.Split(' ');
                    name = split[0];
                }
                SetProperty(ref _name, name);
            }
        }

        private string _handle;
        public string Handle
        {
            get => _handle;
            set
            {
                // Null becomes "@". For example, "angler" becomes "@angler". Any value already
                // holding "@" anywhere is kept as it is.
                var handle = value ?? string.Empty;
                if (!handle.Contains("@"))
                    handle = string.Concat("@", handle);
                SetProperty(ref _handle, handle);
            }
        }
        
        public bool ShowSelectPhotoButton => IsSelf;

        /// <summary>
        /// "-" is shown until real counts are assigned. The same placeholder starts the miles and
        /// catches counts.
        /// </summary>
        private string _tripCount = "-";
        public string TripCount
        {
            get => _tripCount;
            set
            {
                SetProperty(ref _tripCount, value);
                this.RaisePropertyChanged(nameof(TripCount));
            }
        }

        private string _milesCount = "-";

        public string MilesCount
        {
            get => _milesCount;
            set
            {
                SetProperty(ref _milesCount, value);
                this.RaisePropertyChanged(nameof(_milesCount));
            }
        }

        private string _catchesCount = "-";
        public string CatchesCount
        {
            get => _catchesCount;
            set
            {
                SetProperty(ref _catchesCount, value);
                this.RaisePropertyChanged(nameof(_catchesCount));
            }
        }

        public int? FriendsCount { get; set; }
        public bool HasPro { get; }
        public bool IsFriend { get; }
        public bool IsSelf { get; }
        public string DisplayName => string.IsNullOrWhiteSpace(Name)  ? Handle : Name;

        public UserProfileHeaderViewModel(Guid userId,
                                          string name,
                                          string handle,
                                          bool isFriend,
                                          bool hasPro,
                                          string liveTripUrl,
                                          string profileImage,
                                          string coverPhoto,
                                          ProfileModel.FriendRequest friendRequest,
                                          MvxInteraction<PromptAction> promptInteraction,
                                          MvxInteraction<SelectPhotoAction> selectPhotoInteraction)
        {
            IsFriend = isFriend;
            // LoginManager.UserId must parse as a Guid string, or new Guid throws FormatException.
            IsSelf = new Guid(LoginManager.UserId) == userId;
            LiveTripUrl = liveTripUrl;
            HasPro = hasPro;
            UserId = userId;
            // Both are assigned through their setters so the truncation and "@" rules apply to the
            // constructor values too.
            Name = name;
            Handle = handle;


            // Built with allowEdit false, so the header's cover photo opens as not editable.
            CoverPhotoViewModel = new CoverPhotoViewModel(userId, coverPhoto, false);
            ProfileImageViewModel = new ProfileImageViewModel(
                                          userId,
                                          profileImage,
                                          false,
                                          ProfileImageType.UserProfile,
                                          hasPro,
                                          liveTripUrl);
            // The relationship takes the user id as a string, along with the friend flag and any
            // pending friend request.
            Relationship = new RelationshipViewModel(userId.ToString(), IsFriend, friendRequest, false, true);
            _promptInteraction = promptInteraction;
            _selectPhotoInteraction = selectPhotoInteraction;
        }

        IMvxAsyncCommand PhotoCommand
        {
            get
            {
                // Returns null when there is no live trip, so a bound view gets no command to run.
                if (IsLive)
                {
                    return new MvxAsyncCommand(() => NavigationService
                        .Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(LiveTripUrl, true)));
                }
                return null;
            }
        }

        public IMvxAsyncCommand LiveTripCommand
        {
            get
            {
                // Unlike PhotoCommand, this is built without checking IsLive. It navigates with
                // whatever LiveTripUrl holds.
                return new MvxAsyncCommand(() => NavigationService
                    .Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(LiveTripUrl, true)));
            }
        }

        /// <summary>
        /// Awaits the relationship's own Initialize. Call it after construction, since Relationship
        /// only exists once the constructor has run.
        /// </summary>
        public async Task InitializeChildViewModel()
        {
            await Relationship.Initialize();
        }
    }
}
