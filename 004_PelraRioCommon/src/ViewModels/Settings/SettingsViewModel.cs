/*
 * Backs the settings screen. Prepare builds the list of menu rows, and each row pairs a label and
 * an icon name with one of this class's commands. ItemSelectedCommand runs a chosen row's command,
 * and awaits it when it is async. ViewAppearing reloads the shown email each time the view
 * appears. The other commands open sub-screens or web pages, or upload the local database or
 * device logs after the user confirms. Apple ID linking starts when LinkAppleIdCommand raises
 * SiwaInteraction to the view; the view's success callback then calls the API, and on a conflict
 * it can retry with a forced link if the user agrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using JalvoTro.Web.Api.Models.Account;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Adapters;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.AnglrVision;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.LocalStorage.Repository;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Providers;

namespace PelraRio.Common.ViewModels.Settings
{
    public class SettingsViewModel : ViewModelBase, ISiwaViewModel
    {
        private readonly IIapHelper _iapHelper;
        private readonly IDevicesService _devicesService;
        private readonly ChallengeDataService _challengeDataService;
        private readonly IMvxMessenger _messenger;
        private readonly IDeviceSpecific _deviceSpecific;

        /// <summary>
        /// The bound view handles this interaction. LinkAppleIdCommand raises a SiwaAction whose
        /// OnSuccess and OnFailure callbacks the view invokes with the sign-in outcome.
        /// </summary>
        public IMvxInteraction<SiwaAction> SiwaInteraction => _interactionSiwa;

        readonly MvxInteraction<SiwaAction> _interactionSiwa = new MvxInteraction<SiwaAction>();

        /// <summary>
        /// These row instances are created once in SetupItemViewModels. Each row keeps the command
        /// instance it was given at that moment, even though the command properties return a new
        /// command on every read.
        /// </summary>
        SettingsItemViewModel _logoutViewModel;
        SettingsItemViewModel _manageSubsViewModel;
        SettingsItemViewModel _privacyViewModel;
        SettingsItemViewModel _editUserProfileViewModel;
        SettingsItemViewModel _supportViewModel;
        SettingsItemViewModel _testingViewModel;
        private string _userEmail;

        /// <summary>
        /// Every dependency is required. A null argument throws ArgumentNullException that names
        /// the missing parameter.
        /// </summary>
        public SettingsViewModel(IIapHelper iapHelper, IDevicesService devicesService, ChallengeDataService challengeDataService, IMvxMessenger messenger, IDeviceSpecific deviceSpecific)
        {
            _iapHelper = iapHelper ?? throw new ArgumentNullException(nameof(iapHelper));
            _devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));
            _challengeDataService = challengeDataService ?? throw new ArgumentNullException(nameof(challengeDataService));
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            _deviceSpecific = deviceSpecific ?? throw new ArgumentNullException(nameof(deviceSpecific));
        }

        public string Title => "Settings";

        public override void Prepare()
        {
            base.Prepare();
            // The rows are built in Prepare, so ItemViewModels is filled before the view binds to
            // it.
            SetupItemViewModels();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // This runs on every appearance rather than once, so an email changed on another
            // screen is shown when the user returns here.
            UserEmail = LoginManager.UserEmail;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        void SetupItemViewModels()
        {
            _editUserProfileViewModel = new SettingsItemViewModel("Edit Profile", "chevron-right", EditUserProfileCommand);
            // Only Android gets the Google Play label. Every other platform value gets the iTunes
            // label.
            string manageSubsText = _deviceSpecific.Platform == Platform.Android ? "Manage Google Play Subscription" : "Manage iTunes Subscription";
            _manageSubsViewModel = new SettingsItemViewModel(manageSubsText, "chevron-right", ManageSubscriptionsCommand);
            _supportViewModel = new SettingsItemViewModel("Support", "chevron-right", ShowSupportCommand);
            _privacyViewModel = new SettingsItemViewModel("Privacy", "chevron-right", ShowTermsOfService);
            _logoutViewModel = new SettingsItemViewModel("Sign Out", string.Empty, LogoutCommand, "LogoutButton");

            // Only builds whose AppConfig is not a StoreAppConfig get the Testing row, and it goes
            // between Support and Privacy. Both lists end with the Sign Out row, which has an
            // empty icon name and an extra "LogoutButton" argument.
            if (AppConfig is StoreAppConfig == false)
            {
                _testingViewModel = new SettingsItemViewModel("Testing", "chevron-right", ShowTestingCommand);
                ItemViewModels = new MvxObservableCollection<SettingsItemViewModel>(new List<SettingsItemViewModel>()
                {_editUserProfileViewModel, _manageSubsViewModel, _supportViewModel, _testingViewModel, _privacyViewModel, _logoutViewModel});
            }
            else
            {
                ItemViewModels = new MvxObservableCollection<SettingsItemViewModel>(new List<SettingsItemViewModel>()
                    {_editUserProfileViewModel, _manageSubsViewModel, _supportViewModel, _privacyViewModel, _logoutViewModel});
            }
        }

        #region BINDABLE PROPERTIES

        public MvxObservableCollection<SettingsItemViewModel> ItemViewModels
        {
            get => _itemViewModels;
            set => SetProperty(ref _itemViewModels, value);
        }

        public string VersionInfo => $"Version: {DeviceSpecific.Version.Major}.{DeviceSpecific.Version.Minor}.{DeviceSpecific.Version.Build} Build: {DeviceSpecific.Version.Revision}";

        /// <summary>
        /// Shows only the host of the API base URL; the scheme, port and path are dropped. new Uri
        /// throws if ServerUrlApiV1 is not an absolute URI.
        /// </summary>
        public string ServerHost => string.Format(new Uri(AppConfig.ServerUrlApiV1).Host);

        public string UserEmail
        {
            get => _userEmail;
            private set
            {
                // SetProperty raises the change notification only when the value differs. The
                // setter is private, so only ViewAppearing changes it.
                SetProperty(ref _userEmail, value);
            }
        }

        #endregion

        #region COMMANDS

        private MvxObservableCollection<SettingsItemViewModel> _itemViewModels = new MvxObservableCollection<SettingsItemViewModel>();

        /// <summary>
        /// When a row has no command, nothing happens. An async command is awaited, so it finishes
        /// before this command's task completes. A plain command is executed with a null parameter.
        /// </summary>
        public IMvxAsyncCommand<SettingsItemViewModel> ItemSelectedCommand => new MvxAsyncCommand<SettingsItemViewModel>(async (item) =>
        {
            if (item.Command != null)
            {
                if (item.Command is IMvxAsyncCommand asyncCommand)
                {
                    await asyncCommand.ExecuteAsync();
                }
                else
                {
                    item.Command.Execute(null);
                }
            }
        });

        /// <summary>
        /// Each read of these properties creates a new command that navigates to the named view
        /// model through the base ShowViewModelAsync.
        /// </summary>
        public IMvxAsyncCommand ShowAcknowledgementsCommand => new MvxAsyncCommand(ShowViewModelAsync<AcknowledgementsViewModel>);

        public IMvxAsyncCommand ShowSupportCommand => new MvxAsyncCommand(ShowViewModelAsync<SupportSettingsViewModel>);

        public IMvxAsyncCommand ShowTestingCommand => new MvxAsyncCommand(ShowViewModelAsync<TestingSettingsViewModel>);

        public IMvxCommand TestLogCommand
        {
            get => new MvxCommand(() =>
            {
                try
                {
                }
                catch (Exception e)
                {
                    LoggingService.LogException(e);
                }
            });
        }

        public IMvxCommand CrashAppCommand
        {
            get => new MvxCommand(() =>
            {
                // Throws every time it runs, and nothing in this class catches it, so the
                // exception leaves the command's execution.
                throw new CrashTheAppException("TEST CRASH GENERATED FROM SETTINGS PAGE");
            });
        }

        public IMvxAsyncCommand UploadLocalDatabaseCommand => new MvxAsyncCommand(async () =>
        {
            try
            {
                // Only the exact button text "Upload" continues. "Cancel", or any other result,
                // returns before anything is sent.
                var choice = await ShowPrompt("Are you sure?", "Uploading a copy of your local data to ZALDEVAN is generally used as a troubleshooting method by our customer service team. Please only upload if you've been asked by an ZALDEVAN representative to do so.", "Upload", "Cancel");

                if (choice != "Upload") return;

                // Sends the file found at RepositoryBase.DatabaseFilePath. A failed result shows
                // its FailureMessage under ErrorTitle.
                var uploadResult = await ApiService.UploadUserDatabaseFile(RepositoryBase.DatabaseFilePath);

                if (uploadResult.Failure)
                {
                    await ShowAcknowledgement(ErrorTitle, "Error uploading local data file:  " + uploadResult.FailureMessage);
                }
                else
                {
                    await ShowAcknowledgement("Success", "Your local data file has been uploaded.");
                }
            }
            catch { }
        });

        public IMvxAsyncCommand UploadDeviceLogsCommand => new MvxAsyncCommand(async () =>
        {
            try
            {
                var choice = await ShowPrompt("Are you sure?", "Uploading a copy of your device logs to ZALDEVAN is generally used as a troubleshooting method by our customer service team. Please only upload if you've been asked by an ZALDEVAN representative to do so.", "Upload", "Cancel");

                if (choice != "Upload") return;

                // Unlike the database upload, an exception thrown anywhere in this block is caught
                // and shown to the user with its message.
                var uploadResult = await _devicesService.UploadDeviceLogs();
                if (uploadResult.Failure)
                {
                    await ShowAcknowledgement(ErrorTitle, "Error uploading device logs: " + uploadResult.FailureMessage);
                }
                else
                {
                    await ShowAcknowledgement("Success", "Device logs uploaded successfully.");
                }
            }
            catch (Exception e)
            {
                await ShowAcknowledgement(ErrorTitle, "Error uploading device logs: " + e.Message);
            }
        });



        public IMvxAsyncCommand ViewUnsyncedDataCommand => new MvxAsyncCommand(ShowViewModelAsync<UnsyncedDataViewModel>);
        public IMvxCommand SendFeedbackCommand => new MvxCommand(() => InvokeWebUrl("https://support.example/servicedesk/customer/portal/1"));
        public IMvxCommand TechSupportCommand => new MvxCommand(() => OpenTechSupport());
        public IMvxCommand OpenWebsiteCommand => new MvxCommand(() => InvokeWebUrl("https://www.fishapp.example"));
        public IMvxCommand OpenFacebookCommand => new MvxCommand(() => InvokeWebUrl("https://www.facebook.com/exampleapp"));
        public IMvxCommand OpenYoutubeCommand => new MvxCommand(() => InvokeWebUrl("https://www.youtube.com/c/ExampleApp"));
        public IMvxCommand OpenInstagramCommand => new MvxCommand(() => InvokeWebUrl("https://www.instagram.com/exampleapp/"));
        public IMvxCommand OpenTikTokCommand => new MvxCommand(() => InvokeWebUrl("https://www.tiktok.com/@exampleapp"));

        /// <summary>
        /// The page comes from the in-app purchase helper, so what opens depends on that helper's
        /// implementation.
        /// </summary>
        public IMvxCommand ManageSubscriptionsCommand => new MvxCommand(() => InvokeWebUrl(_iapHelper.ManageSubscriptionsUrl));

        public IMvxAsyncCommand EditUserProfileCommand => new MvxAsyncCommand(ShowViewModelAsync<EditUserProfileViewModel>);

        public IMvxAsyncCommand ZaldevanVisionCommand => new MvxAsyncCommand(ShowViewModelAsync<AnglrVisionIntroViewModel>);

        /// <summary>
        /// This is a generic method, not a property. It returns a new command that resolves
        /// BrandedOnboardingNavigationAdapter from the container only when it runs, and passes the
        /// source, this object's runtime type and null.
        /// </summary>
        public IMvxAsyncCommand ProductOnboardingDemoCommand<T>(ThemedExperienceNavigationSource source) where T : ThemedExperienceData, new() => new MvxAsyncCommand(async @async => await Mvx.IoCProvider.Resolve<BrandedOnboardingNavigationAdapter>().StartOnboardingNavigation<T>(source, GetType(), null));

        public IMvxCommand LinkAppleIdCommand => new MvxCommand(() =>
            _interactionSiwa.Raise(new SiwaAction()
            {
                OnFailure = HandleSiwaError,
                OnSuccess = HandleSiwaSuccess
            }));

        /// <summary>
        /// First tries the link with force set to false. On success it goes straight to the closing
        /// message. On a conflict, a "Yes" answer retries with force set to true. Every early
        /// return hides the progress indicator first, so it is not left on screen.
        /// </summary>
        private async Task HandleSiwaSuccess(SiwaModel siwaModel)
        {
            InvokeShowProgress("Linking Apple ID", "Please wait...");

            var linkResult = await ApiService.LinkAppleAccount(siwaModel, false);

            if (linkResult.Failure)
            {
                // An HTTP 409 Conflict is the only failure that offers the forced retry. Every
                // other status code goes to the generic error branch.
                if (linkResult.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    var selection = await ShowPrompt("Apple ID In Use", "This Apple ID is already being used with another ZALDEVAN account. Remove this Apple ID from that account and link it with this account?", "Yes", "No");

                    // Only an explicit "Yes" goes on to the forced link. Any other result cancels.
                    if (selection != "Yes")
                    {
                        InvokeHideProgress();
                        return;
                    }

                    // Passing true asks the API to link the Apple ID even though it belongs to
                    // another account, as the prompt describes. A second failure ends with the
                    // generic error.
                    var forceResult = await ApiService.LinkAppleAccount(siwaModel, true);

                    if (forceResult.Failure)
                    {
                        await ShowAcknowledgement("Error", "Error linking your Apple ID.");
                        InvokeHideProgress();
                        return;
                    }
                }
                else
                {
                    await ShowAcknowledgement("Error", "Error linking your Apple ID.");
                    InvokeHideProgress();
                    return;
                }
            }

            // Reached only after a successful first attempt or a successful forced retry.
            InvokeHideProgress();

            await ShowAcknowledgement("Apple ID linked", "You can now use Sign in with Apple.");
        }

        private Task HandleSiwaError(string error)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// A separate private type, thrown only by CrashAppCommand, so this exception can be told
        /// apart from any other.
        /// </summary>
        private class CrashTheAppException : Exception
        {
            public CrashTheAppException(string message) : base(message)
            {
            }
        }

        #endregion
    }
}
