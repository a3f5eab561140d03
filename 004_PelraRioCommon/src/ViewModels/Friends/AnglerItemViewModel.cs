/*
 * Turns one angler profile into a list row. It builds a profile image view model, a relationship
 * view model for friend actions, and a handle prefixed with "@". The view profile command, which
 * is also handed to the image, navigates to the other user's profile page and passes the user id
 * as a string. The public constructor unpacks a ProfileModel into the protected constructor's
 * parameters.
 */
using JalvoTro.Web.Api.Models.Friends;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Friends
{
    public class AnglerItemViewModel : NestedItemViewModelBase
    {
        public virtual IPageColorPalette ColorPalette =>
            Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        /// <summary>
        /// Resolved from the MvvmCross container when each instance is created.
        /// </summary>
        protected readonly IMvxNavigationService NavigationService =
            Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        /// <summary>
        /// Each read returns a new command. The instance handed to the image view model at
        /// construction is a separate one, but both call ViewProfile.
        /// </summary>
        public MvxAsyncCommand ViewProfileCommand =>
            new MvxAsyncCommand(ViewProfile);

        public ProfileImageViewModel ProfileImageViewModel { get; }

        public string DisplayName { get; }
        public string Handle { get; }

        public RelationshipViewModel Relationship { get; }

        /// <summary>
        /// Write-only and forwarded to the image view model, which the constructor has already
        /// created. AnglerGroupViewModel sets it to false through an object initializer.
        /// </summary>
        public bool EnableLiveBadge
        {
            set
            {
                ProfileImageViewModel.EnableLiveBadge = value;
            }
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event never hits a null delegate.
        /// </summary>
        private event EventHandler FinishInitializeAsync = (a, b) => { };

        protected AnglerItemViewModel(string userId, string liveTripUrl, string imageName, string handle, string displayName,
            bool isFriend,
            ProfileModel.FriendRequest pendingRequest,
            bool hasPro,
            ProfileImageType profileImageType = ProfileImageType.ShowMinimal)
        {
            // new Guid throws a FormatException if userId is not a GUID string. From the public
            // constructor, the value comes from UserId.ToString().
            ProfileImageViewModel = new ProfileImageViewModel(new Guid(userId), imageName, false,
                profileImageType, hasPro, liveTripUrl, ViewProfileCommand);

            // A null or empty handle leaves Handle null instead of a bare "@".
            if (!string.IsNullOrEmpty(handle))
                Handle = "@" + handle;

            DisplayName = displayName;

            Relationship = new RelationshipViewModel(userId, isFriend, pendingRequest,
                true, false, false);

            // The handler removes itself on its first call, so raising the event here runs it
            // once.
            FinishInitializeAsync += FinishInitializeEvent;
            FinishInitializeAsync(this, EventArgs.Empty);

        }

        public AnglerItemViewModel(ProfileModel angler, ProfileImageType profileImageType) 
            : this(angler.UserId.ToString(), angler.LiveTripUrl, angler.ProfilePhoto, angler.Handle, angler.FormattedFirstAndLastName,
                  angler.IsFriend, angler.PendingRequest, angler.HasPro, profileImageType)
        {
            
        }

        private void FinishInitializeEvent(object sender, EventArgs e)
        {
            FinishInitializeAsync -= FinishInitializeEvent;
        }

        public void AppPaletteChanged()
        {
            Relationship.AppPaletteChanged();
        }

        protected Task ViewProfile()
            => NavigationService.Navigate<OtherUserProfileViewModel, string>(ProfileImageViewModel.UserId.ToString());
    }
}
