/*
 * Backs a profile-editing screen: it copies the signed-in user's name, email, handle and two
 * images out of LoginManager into editable properties, and FieldsChanged compares them back
 * against LoginManager to decide whether anything is unsaved. The cover and profile images are
 * child view models that receive this instance as their active view model. They report edits
 * through a MessagingCenter message that the constructor subscribes to and ViewDestroy
 * unsubscribes from. Initialize must run before the screen is used, because it creates the child
 * view models that FieldsChanged and SaveData dereference. Closing goes through CloseAsync, which
 * prompts when there are changes and may run SaveData; SaveData posts the edits to the server and
 * closes the screen on success.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.Managers;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Common.ViewModels.Profile.Header;
using PelraRio.OldModels;
using MvvmCross;
using MvvmCross.Commands;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.Profile
{
    public class EditUserProfileViewModel : ViewModelBase
    {
        /// <summary>
        /// Created directly rather than resolved from the IoC container, and used for both the
        /// profile update and account deletion.
        /// </summary>
        private readonly Managers.DataManager _dataManager = new Managers.DataManager();

        private string _emailAddress = string.Empty;
        private string _firstName = string.Empty;
       private string _lastName = string.Empty;
        /// <summary>
        /// Set when a matching image-changed message arrives and cleared after a successful save;
        /// it is one of the inputs to FieldsChanged.
        /// </summary>
        private bool _imageHasChanged;
        private SocialBarViewModel _socialViewModel;
        private bool _showSignInBar;
        /// <summary>
        /// Held without the leading @. LoadEditProfileHeaderData strips the @, and FieldsChanged
        /// adds it back when comparing.
        /// </summary>
        private string _userHandle;

        #region Properties

        public UserProfileEditMode EditMode { get; set; }

        /// <summary>
        /// Convenience bool. True when EditMode == ExistingUser
        /// </summary>
        public bool IsExistingUser => EditMode == UserProfileEditMode.ExistingUser;

        /// <summary>
        /// Convenience bool. True when EditMode == NewUser
        /// </summary>
        public bool IsNewUser => EditMode == UserProfileEditMode.NewUser;

        public virtual string Title => "Edit Profile";

        public virtual string SaveButtonTitle => "Save";

        public string LoginInfoText => "Sign In Information";

        public string EditProfileImageButtonTitle => "Edit Profile Image";

        public string ChangePasswordText => "Change Password";

        public IMvxCommand SaveCommand
        {
            // The bool parameter is ignored and the result of SaveData is discarded, because
            // SaveData itself shows progress and errors and closes the screen. A new command
            // object is built on every read of this property.
            get { return new MvxCommand<bool>(async (bSettingsSaved) => await SaveData()); }
        }

        public IMvxCommand ChangePasswordCommand
        {
            get { return new MvxCommand(async() =>
                    await NavigationService.Navigate(typeof(ChangePasswordViewModel)));
            }
        }

        public IMvxCommand DeleteAccountCommand
        {
            // Only raises the confirmation prompt; the deletion itself runs in the prompt
            // callback.
            get { return new MvxCommand(DeleteAccount); }
        }

        public bool FieldsChanged => ImageHasChanged
                                     || this.CoverPhotoViewModel.ImageHasChanged
                                      || this.ProfileImageViewModel.ImageHasChanged
                                      || string.Compare(EmailAddress, LoginManager.UserEmail) != 0
                                      || string.Compare(LoginManager.UserHandle, "@" + UserHandle) != 0
                                      || string.Compare(LoginManager.UserFirstName, Firstname) != 0
                                      || string.Compare(LoginManager.UserLastName, Lastname) != 0;
        public bool ImageHasChanged
        {
            get => _imageHasChanged;
            set
            {
                // Each field setter also raises FieldsChanged, because that property is computed
                // and has no backing field to notify from.
                SetProperty(ref _imageHasChanged, value);
                RaisePropertyChanged(nameof(FieldsChanged));
            }
        }

        public CoverPhotoViewModel CoverPhotoViewModel { get; private set; }

        public ProfileImageViewModel ProfileImageViewModel { get; private set; }

        public SocialBarViewModel SocialViewModel
        {
            get => _socialViewModel;
            set => SetProperty(ref _socialViewModel, value);
        }

        public bool ShowSignInBar
        {
            get => _showSignInBar;
            set
            {
                SetProperty(ref _showSignInBar, value);
            }
        }

        public ValidationFlags EmailAddressValidationFlags => ValidationFlags.ValidateOnFocusing | ValidationFlags.ValidateOnUnfocusing;

        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                SetProperty(ref _emailAddress, value);
                RaisePropertyChanged(nameof(FieldsChanged));
            }
        }

        public int MaxNameLength => 150;

        public ValidationFlags FirstNameValidationFlags => ValidationFlags.ValidateOnAttaching |
                                                           ValidationFlags.ValidateOnValueChanging;

        public string Firstname
        {
            get => _firstName;
            set
            {
                // Trim runs on every assignment, so surrounding spaces typed by the user are
                // removed at once. Assigning null would throw, so callers pass empty strings
                // instead, as LoadEditProfileHeaderData does.
                SetProperty(ref _firstName, value.Trim());
                RaisePropertyChanged(nameof(FieldsChanged));
            }
        }

        public ValidationFlags LastNameValidationFlags => ValidationFlags.ValidateOnAttaching |
                                                          ValidationFlags.ValidateOnValueChanging;

        public string Lastname
        {
            get => _lastName;
            set
            {
                SetProperty(ref _lastName, value.Trim());
                RaisePropertyChanged(nameof(FieldsChanged));
            }
        }

        public ValidationFlags UserHandleValidationFlags =>
            ValidationFlags.ValidateOnAttaching | ValidationFlags.ValidateOnValueChanging;

        public string UserHandle
        {
            get => _userHandle;
            set
            {
                SetProperty(ref _userHandle, value.Trim());
                RaisePropertyChanged(nameof(FieldsChanged));
            }
        }

        #endregion

        public EditUserProfileViewModel()
        {
            // Defaults to ExistingUser, so IsExistingUser is true unless a caller sets EditMode
            // afterwards.
            EditMode = UserProfileEditMode.ExistingUser;

            // Image view models send this message after a crop or delete, passing their active
            // view model as the argument. Comparing that argument with this ignores messages from
            // image view models owned by other screens.
            MessagingCenter.Subscribe<ImageViewModelBase, IActiveViewModel>(this, "ImageHasChanged", (sender, arg) =>
            {
                if (arg == this)
                {
                    ImageHasChanged = true;
                }
            });
        }

        public override async Task Initialize()
        {
            // Base initialization runs first. Then the header data is loaded, which creates the
            // image view models that FieldsChanged and SaveData depend on.
            await base.Initialize();
            LoadEditProfileHeaderData();
            SetupSocialBar();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The subscription is removed only when the view is finishing, so a view torn down
            // without finishing keeps receiving image messages.
            if (viewFinishing) MessagingCenter.Unsubscribe<ImageViewModelBase>(this, "ImageHasChanged");
            base.ViewDestroy(viewFinishing);
        }

        private void LoadEditProfileHeaderData()
        {
            // Load user data from login data
            Firstname = LoginManager.UserFirstName ?? string.Empty;
            Lastname = LoginManager.UserLastName ?? string.Empty;
            EmailAddress = LoginManager.UserEmail ?? string.Empty;
            // Trim('@') removes @ from both ends, so a stored handle of @sam is edited as sam.
            UserHandle = (LoginManager.UserHandle ?? string.Empty).Trim('@');
            // new Guid throws if UserId is not a valid GUID string, and the image base class also
            // rejects an empty GUID. Passing true for editing requires an active view model, so
            // this instance is passed; the image view models use it to raise prompts and to tag
            // their change messages.
            CoverPhotoViewModel = new CoverPhotoViewModel(new Guid(LoginManager.UserId), LoginManager.CoverPhoto, true, this);
            ProfileImageViewModel = new ProfileImageViewModel(new Guid(LoginManager.UserId), LoginManager.ProfilePicture, true, ProfileImageType.UserProfile, false, null, null, this);
        }

        public IMvxAsyncCommand<bool> CloseCommandEx
        {
            get { return new MvxAsyncCommand<bool>(CloseAsync); }
        }

        /// <summary>
        /// With invalid data and changes, the user can only discard (Yes closes) or stay. With
        /// valid changes, Yes runs SaveCommand, which closes the screen itself on success; No
        /// closes without saving, and Cancel stays. With no changes the screen closes at once, even
        /// when bHasInvalidData is true.
        /// </summary>
        protected async Task CloseAsync(bool bHasInvalidData)
        {
            if (bHasInvalidData && FieldsChanged)
            {
                var invalidDataPromptAction = new PromptAction(
                    "Are you sure?",
                    "Unsaved changes will be lost.",
                    PromptAction.Button.Yes.ToName(),
                    PromptAction.Button.No.ToName(),
                    async answer =>
                    {
                        if (answer == PromptAction.Button.Yes.ToName())
                        {
                            await NavigationService.Close(this);
                        }
                    },
                    PromptAction.Button.Cancel.ToName()
                );

                _promptInteraction.Raise(invalidDataPromptAction);
            }
            else if (FieldsChanged)
            {
                var promptAction = new PromptAction(
                    "Save Changes?", "",
                    PromptAction.Button.Yes.ToName(),
                    PromptAction.Button.No.ToName(),
                    async answer =>
                    {
                        if (answer == PromptAction.Button.Yes.ToName())
                        {
                            SaveCommand.Execute();
                        }
                        else if (answer == PromptAction.Button.No.ToName())
                        {
                            await NavigationService.Close(this);
                        }
                    },
                    PromptAction.Button.Cancel.ToName()
                );

                _promptInteraction.Raise(promptAction);
            }
            else
            {
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// Returns true only when the server accepted the update.
        /// </summary>
        public virtual async Task<bool> SaveData()
        {
            var bSettingsUpdated = false;
            var errorMessage = string.Empty;
            var errorTitle=ErrorTitle;

            try
            { 
                InvokeShowProgress("", "Please wait...");
                 var oldCover = CoverPhotoViewModel.PreviousImageName;
                var oldProfile = ProfileImageViewModel.PreviousImageName;
                // The new image names are written to LoginManager before the request because the
                // update model reads them back from there. Both failure paths restore the previous
                // names.
                LoginManager.SaveCoverPhoto(CoverPhotoViewModel.ImageName);
                LoginManager.SaveProfilePicture(ProfileImageViewModel.ImageName);
               
                var cpum = new ClientProfileUpdateModel()
                {
                    UserID = LoginManager.UserId,
                    FirstName = Firstname,
                    LastName = Lastname,
                    UserHandle = UserHandle,
                    Email = EmailAddress,
                    BackgroundPhoto = LoginManager.CoverPhoto,
                    ProfilePicture = LoginManager.ProfilePicture
                };

                // CancellationToken.None is passed, so this request is not tied to the view's
                // lifetime.
                var result = await _dataManager.UpdateUserProfileData(cpum, CancellationToken.None);

                // Name, email and handle are written locally only after the server accepts them. A
                // rejected update therefore leaves LoginManager with its old values once the image
                // names are restored.
                if (result.Success)
                {
                    LoginManager.SaveUserEmail(EmailAddress);
                    LoginManager.SaveUserHandle(UserHandle);
                    LoginManager.SaveUserFirstName(Firstname);
                    LoginManager.SaveUserLastName(Lastname);
                    ImageHasChanged = false;
                    bSettingsUpdated = true;
                }
                else
                {
                    LoginManager.SaveCoverPhoto(oldCover);
                    LoginManager.SaveProfilePicture(oldProfile);
                    // An unsuccessful result is always shown with this fixed title and message.
                    errorTitle = "Profile Not Saved";
                     errorMessage = $"Email and/or handle already in use." + Environment.NewLine + Environment.NewLine +
                                   "Please try again.";
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Cancellation is swallowed above and leaves errorMessage empty, so no
                // acknowledgement appears. Other exceptions are logged and turned into a generic
                // server error.
                LoggingService.LogException(ex,
                    $"{nameof(EditUserProfileViewModel)}.{nameof(SaveData)}: Error updating profile data for {LoginManager.UserHandle}");
                LoginManager.SaveCoverPhoto(CoverPhotoViewModel.PreviousImageName);
                LoginManager.SaveProfilePicture(ProfileImageViewModel.PreviousImageName);
                errorMessage = $"A server error occurred while saving your profile."
                               + Environment.NewLine + Environment.NewLine +
                               "Please try again.";
            }
            finally
            {
                InvokeHideProgress();
            }

            if (bSettingsUpdated)
            {
                // TrimStart('f') strips leading f characters from the color's Name, so a name of
                // ff3a7bd5 becomes #3a7bd5 for the toast.
                var color = "#" + ColorPalette.PrimaryColor.Name.TrimStart('f');
                InvokeToast("Profile Saved", null, "FontAwesome5BrandsRegular", color);
                // A successful save closes the screen; a failure keeps it open and shows the
                // acknowledgement instead.
                await NavigationService.Close(this);
            }
            else if (errorMessage != string.Empty)
            {
                await ShowAcknowledgement(errorTitle, errorMessage);
            }

            return bSettingsUpdated;
        }

        private void SetupSocialBar()
        {
            // ShowSignInBar and SocialViewModel are set independently. The first depends on one
            // sign-in value, and the second is built only for the Facebook, Google and Apple
            // values.
            ShowSignInBar = LoginManager.UserSignInWith == LoginManager.ZALDEVANAccount;

            if (LoginManager.UserSignInWith == LoginManager.SignInWithFacebook)
            {
                SocialViewModel = new SocialBarViewModel(
                    "Signed in with Facebook",
                    ColorPalette.SecondaryTextPalette.Color,
                    ColorConverters.FromHex("#FFFFFF"),
                    "FA-BR",
                    ColorPalette.SecondaryTextPalette.Color,
                    ColorConverters.FromHex("#4267B2"),
                    null,
                    "facebook-f");
            }
            else if (LoginManager.UserSignInWith == LoginManager.SignInWithGoogle)
            {
                SocialViewModel = new SocialBarViewModel(
                    "Signed in with Google",
                    ColorPalette.SecondaryTextPalette.Color,
                    ColorConverters.FromHex("#FFFFFF"),
                    "FA-BR",
                    ColorPalette.SecondaryTextPalette.Color,
                    ColorConverters.FromHex("#DE5246"),
                    null,
                    "google");
            }
            else if(LoginManager.UserSignInWith == LoginManager.SignInWithApple)
            {
                // Apple sign-in gets a bar only on iOS. On other platforms, as with any unmatched
                // sign-in method, SocialViewModel stays null.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    SocialViewModel = new SocialBarViewModel("Signed in with Apple",
                       ColorPalette.SecondaryTextPalette.Color,
                        ColorConverters.FromHex("#FFFFFF"),
                       "FA-BR",
                       ColorPalette.SecondaryTextPalette.Color,
                       Color.Transparent,
                       null,
                       "apple");
                }
            }
        }

        /// <summary>
        /// On Yes, the account is deleted on the server with a token tied to the view's lifetime.
        /// Only a successful result stops the heartbeat service, logs out, resets the bottom tabs
        /// and shows the initial login. A failed result or a cancellation leaves the screen as it
        /// is, with no message.
        /// </summary>
        public void DeleteAccount()
        {
            var promptAction = new PromptAction(
                "Confirm Delete",
                "Are you sure you want to delete your ZALDEVAN account?",
                PromptAction.Button.Yes.ToName(),
                PromptAction.Button.No.ToName(),
                async answer =>
                {
                    if (answer == PromptAction.Button.Yes.ToName())
                    {
                        try
                        {
                            var result = await _dataManager.DeleteAccount(new Guid(LoginManager.UserId), ViewDestroyedCancellationTokenSource.Token);

                            if (result.Success)
                            {
                                InvokeShowProgress();

                                Mvx.IoCProvider.Resolve<HeartbeatService>().StopService();

                                LoginManager.Logout();
                                BottomNavBar.BottomNavBarViewModel.ResetTabs();
                                InvokeHideProgress();
                                ShowInitialLogin.Execute();
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                    }
                }
            );

            _promptInteraction.Raise(promptAction);
        }
    }
}
