/*
 * Changes the signed-in user's password in two server steps: it first checks the current password
 * by logging in again with the stored email, and only if that works does it send a profile update
 * carrying the new password. A progress indicator stays up for both calls and is hidden in a
 * finally block. After that, success shows a toast and closes the page, and any failure shows a
 * dialog with the chosen message. The rest of the class is bound page state: three password
 * fields, two show/hide toggles with their eye icons, and a flag that reports whether all three
 * fields are filled.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using PelraRio.Common.Managers;
using PelraRio.Common.ServiceDefinition;
using PelraRio.OldModels;
using JalvoTro.Web.Api.Models.User;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels
{
    public class ChangePasswordViewModel : ViewModelBase
    {
        private IMvxAsyncCommand updatePasswordCommand;

        /// <summary>
        /// One instance per view model, used for both the login check and the password update.
        /// </summary>
        readonly DataManager _dataManager = new DataManager();

        public string Title => "Change Password";

        public string UpdatePasswordButtonText => "Update Password";

        /// <summary>
        /// Created on first read and cached in the field, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand UpdatePasswordCommand => updatePasswordCommand ?? (updatePasswordCommand = new MvxAsyncCommand(UpdatePassword));
        
        private async Task UpdatePassword()
        {
            // These two locals carry the outcome past the try block. Each failure path below sets
            // errorMessage, and the result is shown only after the progress indicator is hidden.
            var bPasswordUpdated = false;
            var errorMessage = string.Empty;
            
            try
            {
                InvokeShowProgress("", "Please wait...");
                
                // Logging in again with the stored email and the typed current password is how the
                // current password gets verified; no other check is made.
                var loginModel = new LoginModel(LoginManager.UserEmail, CurrentPassword);

                var loginResult = await _dataManager.UserLogin(loginModel);
                // A successful call with a null payload still counts as a failed verification.
                if (loginResult.Failure || loginResult.Payload == null)
                {
                    errorMessage = "Unable to verify your current password." + System.Environment.NewLine + System.Environment.NewLine + "Please check it and try again.";

                    // A timeout status or any captured exception replaces the wrong-password text
                    // with a connectivity message. For example, a RequestTimeout response shows
                    // the server-contact error rather than "Unable to verify".
                    if (loginResult.StatusCode == System.Net.HttpStatusCode.RequestTimeout ||
                        loginResult.Exception != null)
                    {
                        errorMessage = "Error contacting server.  Check your internet connection and try again.";
                    }
                }
                else
                {
                    // Every other profile field is copied from LoginManager, so the update changes
                    // only the password. Trim('@') removes '@' characters from both ends of the
                    // handle, so "@angler" becomes "angler".
                    ClientProfileUpdateModel cpum = new ClientProfileUpdateModel
                    {
                        UserID = LoginManager.UserId,
                        UserHandle = LoginManager.UserHandle.Trim('@'),
                        Email = LoginManager.UserEmail,
                        Password = NewPassword,
                        FirstName = LoginManager.UserFirstName,
                        LastName = LoginManager.UserLastName,
                        BackgroundPhoto = LoginManager.CoverPhoto,
                        ProfilePicture = LoginManager.ProfilePicture,
                    };

                    ApiServiceResult<UserModel> result = await _dataManager.UpdateUserPassword(cpum);
                    if (result.Success)
                    {
                        bPasswordUpdated = true;
                    }
                    else
                    {
                        // The server's FailureMessage is appended so the user sees the reason for
                        // the rejection.
                        errorMessage = "Unable to update your password.  Please update your password information and try again." + System.Environment.NewLine + System.Environment.NewLine + "Error message: " + result.FailureMessage;
                    }    
                }                
            }
            catch (System.Exception ex)
            {
                // Exceptions from either call end here. They are logged with the user's handle,
                // and the user gets a generic message.
                LoggingService.LogException(ex, $"ChangePasswordViewModel.UpdatePassword: Error updating password for {LoginManager.UserHandle}", null);

                errorMessage = "A server error occurred while updating your password.  Please try again.";
            }
            finally
            {
                // Runs on success, failure and exception alike, so the indicator is gone before
                // the toast or dialog appears.
                InvokeHideProgress();
            }
            
            if (bPasswordUpdated)
            {
                // The hex string is built from the palette's primary color name, with leading 'f'
                // characters removed and '#' added in front.
                var color = $"#{ColorPalette.PrimaryColor.Name.TrimStart('f')}";
                
                InvokeToast("Password Updated", null, "FontAwesome5BrandsRegular", color);

                // The 500 ms pause lets the toast show before the page is closed.
                await Task.Delay(500);

                await NavigationService.Close(this);
            }
            else if (errorMessage != string.Empty)
            {
                // Reached only when the update did not succeed and a message was recorded.
                await ShowAcknowledgement(ErrorTitle, errorMessage);
            }
        }
        
        /// <summary>
        /// Starts as true, so the new password field begins masked.
        /// </summary>
        bool _hideNewPassword = true;
        public bool HideNewPassword
        {
            get => _hideNewPassword;
            set
            {
                SetProperty(ref _hideNewPassword, value);
                // ShowHideIcon is computed from this flag, so its change has to be raised by hand
                // for the icon to update.
                RaisePropertyChanged("ShowHideIcon");
            }
        }

        public string ShowHideIcon
        {
            get
            {
                // Shows "eye-slash" while the text is masked and "eye" while it is visible.
                return (HideNewPassword) ? "eye-slash" : "eye";
            }                
        }

        public ICommand HideNewPasswordCommand => _hideNewPasswordCommand ?? (_hideNewPasswordCommand = new MvxCommand(() => HideNewPassword = !HideNewPassword));
        private MvxCommand _hideNewPasswordCommand;
        
        bool _hideConfirmNewPassword = true;
        public bool HideConfirmNewPassword
        {
            get => _hideConfirmNewPassword;
            set
            {
                SetProperty(ref _hideConfirmNewPassword, value);
                RaisePropertyChanged("ShowHideConfirmNewPasswordIcon");
            }
        }

        public string ShowHideConfirmNewPasswordIcon
        {
            get
            {
                return (HideConfirmNewPassword) ? "eye-slash" : "eye";
            }                
        }

        public ICommand HideConfirmNewPasswordCommand => _hideConfirmNewPasswordCommand ?? (_hideConfirmNewPasswordCommand = new MvxCommand(() => HideConfirmNewPassword = !HideConfirmNewPassword));
        private MvxCommand _hideConfirmNewPasswordCommand;

        /// <summary>
        /// True only when all three fields contain non-whitespace text; a field holding only spaces
        /// counts as empty. Because this is computed, each of the three setters raises its change.
        /// </summary>
        public bool FieldsHaveValues => !string.IsNullOrWhiteSpace(CurrentPassword) && !string.IsNullOrWhiteSpace(NewPassword) && !string.IsNullOrWhiteSpace(ConfirmNewPassword);

        string _currentPassword;
        public string CurrentPassword
        {
            get => _currentPassword;
            set
            {
                SetProperty(ref _currentPassword, value);
                RaisePropertyChanged("FieldsHaveValues");
            }                
        }

        /// <summary>
        /// The new password validator runs when the field gains focus and on every change of its
        /// value.
        /// </summary>
        public ValidationFlags NewPasswordValidatorFlags => ValidationFlags.ValidateOnFocusing | ValidationFlags.ValidateOnValueChanging;

        string _newPassword;
        public string NewPassword
        {
            get => _newPassword;
            set
            {
                SetProperty(ref _newPassword, value);
                RaisePropertyChanged("FieldsHaveValues");
            }                
        }

        public ValidationFlags ConfirmNewPasswordValidatorFlags => ValidationFlags.ValidateOnFocusing | ValidationFlags.ValidateOnValueChanging;

        string _confirmNewPassword;
        public string ConfirmNewPassword
        {
            get => _confirmNewPassword;
            set
            {
                SetProperty(ref _confirmNewPassword, value);
                RaisePropertyChanged("FieldsHaveValues");
            }                
        }

        IMvxAsyncCommand _resetPasswordCommand;
        /// <summary>
        /// Opens the forgotten-password flow for a user who is already logged in, for when the
        /// current password is not known.
        /// </summary>
        public IMvxAsyncCommand ResetPasswordCommand => _resetPasswordCommand ?? (_resetPasswordCommand = new MvxAsyncCommand(ShowViewModelAsync<Login.ForgotPasswordLoggedInViewModel>));
    }
}
