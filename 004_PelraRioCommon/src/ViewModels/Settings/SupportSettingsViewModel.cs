/*
 * Backs the support sub-screen. Prepare builds four menu rows in this order: feedback, unsynced
 * data, local database upload and device log upload. Each row is bound to one of this class's
 * commands. Both upload commands ask for confirmation, send the data and report success or failure
 * in a message. The feedback command opens a fixed web page, and the unsynced-data command
 * navigates to its own view model.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using JalvoTro.Web.Api.Models.Account;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Adapters;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.LocalStorage.Repository;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Providers;

namespace PelraRio.Common.ViewModels.Settings
{
    public class SupportSettingsViewModel : ViewModelBase
    {
        private readonly IIapHelper _iapHelper;
        private readonly IDevicesService _devicesService;

        private readonly IDeviceSpecific _deviceSpecific;

        SettingsItemViewModel _unsyncedDataViewModel;
        SettingsItemViewModel _uploadDbViewModel;
        SettingsItemViewModel _uploadDeviceLogsViewModel;
        SettingsItemViewModel _feedbackViewModel;

        public IMvxInteraction<SiwaAction> SiwaInteraction => _interactionSiwa;

        readonly MvxInteraction<SiwaAction> _interactionSiwa = new MvxInteraction<SiwaAction>();

        /// <summary>
        /// Only the in-app purchase helper, the devices service and the device-specific service are
        /// null-checked and stored. A null for any of them throws ArgumentNullException. The
        /// challenge data service and the messenger are accepted but not kept.
        /// </summary>
        public SupportSettingsViewModel(IIapHelper iapHelper, IDevicesService devicesService, ChallengeDataService challengeDataService, IMvxMessenger messenger, IDeviceSpecific deviceSpecific)
        {
            _iapHelper = iapHelper ?? throw new ArgumentNullException(nameof(iapHelper));
            _devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));

            _deviceSpecific = deviceSpecific ?? throw new ArgumentNullException(nameof(deviceSpecific));
        }

        public string Title => "Support";

        public override void Prepare()
        {
            base.Prepare();
            // Prepare runs before the view binds, so the rows exist when the list is first shown.
            SetupItemViewModels();
        }

        void SetupItemViewModels()
        {
            // Each row keeps the command instance that existed at setup. The command properties
            // return a new instance every time they are read.
            _feedbackViewModel = new SettingsItemViewModel("Send Us Feedback", "chevron-right", SendFeedbackCommand);
            _unsyncedDataViewModel = new SettingsItemViewModel("Unsynced Data", "chevron-right", ViewUnsyncedDataCommand);
            _uploadDbViewModel = new SettingsItemViewModel("Upload Local Database", "chevron-right", UploadLocalDatabaseCommand);
            _uploadDeviceLogsViewModel = new SettingsItemViewModel("Upload Device Logs", "chevron-right", UploadDeviceLogsCommand);

                // This list order is the order shown on screen.
                ItemViewModels = new MvxObservableCollection<SettingsItemViewModel>(new List<SettingsItemViewModel>()
                { _feedbackViewModel, _unsyncedDataViewModel, _uploadDbViewModel, _uploadDeviceLogsViewModel});
        }
        #region BINDABLE PROPERTIES

        public MvxObservableCollection<SettingsItemViewModel> ItemViewModels
        {
            get => _itemViewModels;
            set => SetProperty(ref _itemViewModels, value);
        }

        #endregion

        #region COMMANDS

        private MvxObservableCollection<SettingsItemViewModel> _itemViewModels = new MvxObservableCollection<SettingsItemViewModel>();


        /// <summary>
        /// Navigates through the base ShowViewModelAsync. A new command is created on each read.
        /// </summary>
        public IMvxAsyncCommand ViewUnsyncedDataCommand => new MvxAsyncCommand(ShowViewModelAsync<UnsyncedDataViewModel>);

        public IMvxAsyncCommand UploadLocalDatabaseCommand => new MvxAsyncCommand(async () =>
        {
            try
            {
                var choice = await ShowPrompt("Are you sure?", "Uploading a copy of your local data to ZALDEVAN is generally used as a troubleshooting method by our customer service team. Please only upload if you've been asked by an ZALDEVAN representative to do so.", "Upload", "Cancel");

                // Only the exact "Upload" button text continues. Cancel or any other result
                // returns without sending anything.
                if (choice != "Upload") return;

                // Uploads the file at RepositoryBase.DatabaseFilePath. On failure, the message
                // shows the result's FailureMessage under ErrorTitle.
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

                // A failed result shows the service's FailureMessage. A thrown exception is caught
                // below and shown with its own message instead.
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

        /// <summary>
        /// Opens a fixed support page through the base InvokeWebUrl.
        /// </summary>
        public IMvxCommand SendFeedbackCommand => new MvxCommand(() => InvokeWebUrl("https://support.example/servicedesk/customer/portal/1"));

        private class CrashTheAppException : Exception
        {
            public CrashTheAppException(string message) : base(message)
            {
            }
        }
        #endregion
   }
}
