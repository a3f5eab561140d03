/*
 * Runs a tracker firmware update screen from a single button, which starts the update through the
 * devices plugin or cancels it. The stored update task and its CancellationTokenSource are shared
 * between the button handler and the close path. Comparing the task to null or checking
 * IsCompleted tells them whether an update is running. Progress reports and the task's own outcome
 * write Status and ButtonText. Closing while an update runs first asks the user, and cancels the
 * update only if they confirm.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Device;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Domain;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross.ViewModels;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellaro.LogicCommand;
using MvvmCross;
using MvvmCross.Commands;
using System.Net.Http;
using PelraRio.Common.Providers;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class UpdateTrackerViewModel : ViewModelBase, IMvxViewModelResult<bool>
    {
        private string _status = _initialText;
        private string _buttonText = _startText;
        private bool _buttonEnabled = true;
        /// <summary>
        /// Created anew for each update in UpdateFirmware. It is null before the first start, so
        /// cancelling then does nothing.
        /// </summary>
        private CancellationTokenSource? _firmwareUpdateCts = null;
        private Task? _firmwareUpdateTask;
        /// <summary>
        /// Resolved from the MvvmCross IoC container when the object is constructed, not passed
        /// into a constructor.
        /// </summary>
        private IDevicesPlugin _devicesPlugin = Mvx.IoCProvider.Resolve<IDevicesPlugin>();


        public string Title => "Update Firmware";

        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        public bool ButtonEnabled
        {
            get => _buttonEnabled;
            set => SetProperty(ref _buttonEnabled, value);
        }

        public IMvxCommand ButtonCommand
        {
            get
            {
                return new MvxCommand(HandleStartCancelButtonPress);
            }
        }

        /// <summary>
        /// There are three outcomes. With no tracker connected, it only shows a status. With no
        /// stored task, or a finished one, it starts the update. Otherwise it cancels the update
        /// and disables the button.
        /// </summary>
        private void HandleStartCancelButtonPress()
        {
            if (!_devicesPlugin.TrackerConnected)
            {
                Status = _noTrackerText;
            }
            else if (_firmwareUpdateTask == null || _firmwareUpdateTask.IsCompleted) // firmware update task is not running currently, so start the update process
            {
                ButtonText = _cancelText;
                // The task is stored, not awaited. UpdateFirmware catches cancellation and other
                // exceptions itself and reports them through Status.
                _firmwareUpdateTask = UpdateFirmware();
            }
            else // firmware is being updated so allow for user to cancel the update
            {
                CancelFirmwareUpdate();
                // The button is disabled at once. The canceled status appears only when the plugin
                // observes the token and throws OperationCanceledException.
                ButtonEnabled = false;
            }
        }

        private async Task UpdateFirmware()
        {
            _firmwareUpdateCts = new CancellationTokenSource();
            try
            {
                await _devicesPlugin.UpdateTrackerFirmware(ProgressCallback, _firmwareUpdateCts.Token);
                // After a successful update the button stays disabled, so no second update can
                // start from this screen.
                ButtonEnabled = false;
                Status = _completedText;
            }
            catch (OperationCanceledException)
            {
                Status = _canceledText;
            }
            catch (Exception e)
            {
                // On other failures the button text returns to Start. The task is then complete,
                // so the next press starts a fresh update with a new token source.
                Status = "Firmware update failed:  " + e.Message;
                ButtonText = _startText;
            }
        }

        private void ProgressCallback(string message, long? bytesSent, long? bytesRead)
        {

            // When either count is missing, only the message is shown. Otherwise bytesSent is
            // divided by bytesRead and formatted as a percent in the current culture, so 512 and
            // 2048 give 25.00 %.
            if (!bytesSent.HasValue || !bytesRead.HasValue)
            {
                Status = message;
            }
            else
            {
                Status = message + " " + ((float)bytesSent.Value / (float)bytesRead.Value).ToString("P");
            }
        }

        private void CancelFirmwareUpdate()
        {
            _firmwareUpdateCts?.Cancel();
        }

        /// <summary>
        /// Resolves to true at once when no update is running. Otherwise the returned task stays
        /// pending until the prompt is answered, and it becomes true only for the "Yes, cancel"
        /// answer.
        /// </summary>
        protected Task<bool> ShouldClose()
        {
            if (_firmwareUpdateTask == null || _firmwareUpdateTask.IsCompleted)
                return Task.FromResult(true);

            var tcs = new TaskCompletionSource<bool>();
            PromptAction pa = new PromptAction("Cancel Update?", "Cancel the firmware update?", "No", "Yes, cancel", (answer) => tcs.TrySetResult(answer == "Yes, cancel"));
            _promptInteraction.Raise(pa);

            return tcs.Task;

        }

        protected override async Task CloseAsync()
        {
            // If the user declines, the screen stays open and the update continues.
            if (await ShouldClose())
            {
                CancelFirmwareUpdate();
                await NavigationService.Close(this);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // When the view finishes while CloseCompletionSource is still pending, it is cancelled
            // so that anything awaiting it is released.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }
            base.ViewDestroy(viewFinishing);
        }

        public TaskCompletionSource<object>? CloseCompletionSource { get; set; }
        private const string _startText = "Start";
        private const string _cancelText = "Cancel";
        private const string _initialText = "Press Start to update your Tracker firmware.";
        private const string _canceledText = "Firmware update canceled.";
        private const string _completedText = "Firmware updated. Your Tracker will reboot and reconnect.";
        private const string _failedText = "Firmware update failed: ";
        private const string _noTrackerText = "No Tracker connected.";
        private const string _noUpdateText = "Your Tracker firmware is up to date.";
    }
}
