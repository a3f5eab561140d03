/*
 * Backs a screen that shows one device's details and offers connect, disconnect, forget and
 * firmware-update actions for it. Prepare stores the device and copies its name. The detail rows,
 * the action title and the visibility flags are rebuilt from that stored device each time they are
 * read. While the view is visible, status messages for the same Identifier replace the stored
 * device and raise change notifications so bindings read the values again. The action commands
 * send Ralvitor units to their own service and all other devices to the general devices service,
 * then close the screen. Name editing stays off unless CanEditName, EditNamePromptDeviceType and
 * SaveName are overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models.Extensions;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition.Devices;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class DeviceDetailsViewModel : ViewModelBase,
        MvvmCross.ViewModels.IMvxViewModel<IDevice>
    {
        /// <summary>
        /// Labels returned by DeviceActionTitle, chosen by the same connection test that
        /// DeviceAction uses.
        /// </summary>
        private const string _connectDevice = "Connect Device";
        private const string _disconnectDevice = "Disconnect Device";
        public const string UpdateFirmwareText = "Update Firmware";

        private readonly IDevicesService _devicesService;
        private readonly IRalvitorService _ralvitorService;

        /// <summary>
        /// Protected so subclasses can read it; HandleDeviceStatusMessage replaces it with the
        /// device from each matching status message.
        /// </summary>
        protected IDevice _device;
        /// <summary>
        /// Kept apart from _device.Name. It is set in Prepare and changed only after SaveName
        /// succeeds, so a status message that replaces _device does not change the name shown.
        /// </summary>
        protected string _deviceName;

        public string Title => "DEVICE DETAILS";

        public virtual bool CanEditName => false;

        protected virtual string EditNamePromptDeviceType => "device";

        public bool UpdateFirmwareVisible
        {
            get
            {
                // The checks return early, so TrackerFirmware.UpdateAvailable only receives a
                // version that is not blank and only for Tracker devices.
                if (_device == null) return false;
                if (_device.DeviceType != DeviceType.Tracker) return false;
                if (string.IsNullOrWhiteSpace(_device.FirmwareVersion)) return false;
                if (!TrackerFirmware.UpdateAvailable(_device.FirmwareVersion)) return false;

                return true;
            }
        }

        public bool ForgetDeviceVisible
        {
            get
            {
                // Only Flic1 and Flic2 devices show the forget action; every other type and a null
                // device hide it.
                return _device != null && (_device.DeviceType == DeviceType.Flic1 || _device.DeviceType == DeviceType.Flic2);
            }
        }

        public string DeviceActionTitle
        {
            get
            {
                // Connecting counts as connected, so a device that is still connecting offers
                // "Disconnect Device".
                if (_device.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected || _device.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connecting)
                {
                    return _disconnectDevice;
                }
                else
                {
                    return _connectDevice;
                }
            }
        }

        public DeviceDetailsViewModel(IDevicesService devicesService, IRalvitorService ralvitorService)
        {
            _devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));
            _ralvitorService = ralvitorService ?? throw new ArgumentNullException(nameof(ralvitorService));
        }

        /// <summary>
        /// The name is copied once here; afterwards only a successful EditName changes _deviceName.
        /// </summary>
        public virtual void Prepare(IDevice device)
        {
            _device = device;
            _deviceName = _device.Name;
        }

        /// <summary>
        /// Each read builds a new array. Type, Name and Status always come first, and the optional
        /// rows are added only when their value is not blank. For example, a Ralvitor unit with a
        /// MAC address and an Identifier but no battery or firmware value gives Type, Name, Status,
        /// MAC Address, Serial.
        /// </summary>
        public DeviceDetailItem[] DeviceDetails
        {
            get
            {
                List<DeviceDetailItem> rows = new List<DeviceDetailItem>();
                // A null ConnectedDeviceType shows as an empty string.
                rows.Add(new DeviceDetailItem("Type", ConnectedDeviceTypeDisplayName(_device.ConnectedDeviceType)));
                // The "Name" label must match the FieldName that ItemSelectedCommand switches on,
                // or selecting the row stops opening the editor.
                rows.Add(new DeviceDetailItem("Name", _deviceName));
                rows.Add(new DeviceDetailItem("Status", _device.DisplayConnectionStatus));
                if (!String.IsNullOrWhiteSpace(_device.MacAddress)) rows.Add(new DeviceDetailItem("MAC Address", _device.MacAddress));
                if (!String.IsNullOrWhiteSpace(_device.BatteryLevel)) rows.Add(new DeviceDetailItem("Battery Level", _device.BatteryLevel));
                if (!String.IsNullOrWhiteSpace(_device.FirmwareVersion)) rows.Add(new DeviceDetailItem("Firmware Version", _device.FirmwareVersion));

                // Ralvitor units also show their Identifier as a serial number.
                RalvitorDeviceDetails ralvitor = _device as RalvitorDeviceDetails;
                if (ralvitor != null)
                {
                    if (!String.IsNullOrWhiteSpace(ralvitor.Identifier))
                    {
                        rows.Add(new DeviceDetailItem("Serial", ralvitor.Identifier));
                    }
                }

                return rows.ToArray();
            }
        }

        public IMvxAsyncCommand DeviceAction
        {
            get
            {
                // A new command is created on each read. The service calls are not awaited, and
                // the screen closes right after the chosen call.
                return new MvxAsyncCommand(async () =>
                {
                    IDevice device = _device;
                    RalvitorDeviceDetails ralvitor = device as RalvitorDeviceDetails;
                    if (ralvitor != null)
                    {
                        // A Ralvitor unit goes through its own service, and disconnecting it also
                        // forgets it.
                        if (ralvitor.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected || ralvitor.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connecting)
                        {
                            // Takes no device argument, so it acts on whatever unit the Ralvitor
                            // service holds as current.
                            _ralvitorService.DisconnectAndForget();
                        }
                        else
                        {
                            _ralvitorService.Connect(ralvitor);
                        }
                    }
                    else if (_device.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected || _device.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connecting)
                    {
                        _devicesService.DisconnectDevice(_device);
                    }
                    else
                    {
                        _devicesService.ConnectDevice(_device);
                    }
                    // Runs after whichever branch was taken, so every use of the action closes the
                    // details screen.
                    await CloseCommand.ExecuteAsync(null);
                });
            }
        }
        public IMvxAsyncCommand ForgetDevice
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // Forget is issued and the screen closes; the forget result is not checked.
                    _devicesService.ForgetDevice(_device);
                    await CloseCommand.ExecuteAsync(null);
                });
            }
        }
        public IMvxAsyncCommand UpdateFirmware
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // The visibility test is repeated so that running the command for a device
                    // with no available update does nothing.
                    if (!UpdateFirmwareVisible) return;
                    await this.ShowViewModelAsync<UpdateTrackerViewModel>();
                    // The update screen is shown first, then after a 50 ms pause this details
                    // screen closes, with a token that is never cancelled.
                    await Task.Delay(50);
                    await NavigationService.Close(this, new System.Threading.CancellationToken());
                });
            }
        }

        public IMvxAsyncCommand<DeviceDetailItem> ItemSelectedCommand
        {
            get
            {
                return new MvxAsyncCommand<DeviceDetailItem>((item) =>
                {
                    // Only the Name row reacts; selecting any other row completes at once.
                    switch (item.FieldName)
                    {
                        case "Name":
                            return EditName();

                        default:
                            return Task.CompletedTask;
                    }
                });
            }
        }

        private async Task EditName()
        {
            // The base CanEditName is always false, so the base class never opens the editor.
            if (!CanEditName) return;

            string newName = await
                ShowTextInput(
                    "Edit Name",
                    $"Enter new {EditNamePromptDeviceType} name",
                    null,
                    _deviceName,
                    TextInputType.Text,
                    "Save");

            // A null result ends the edit without saving.
            if (newName == null) return;

            ServiceResult saveResult = SaveName(newName);

            // On failure the FailureMessage is shown and _deviceName keeps its old value.
            if (saveResult.Failure)
            {
                await
                    ShowAcknowledgement(
                        "Error",
                        saveResult.FailureMessage);

                return;
            }
            else
            {
                _deviceName = newName;

                // DeviceDetails has no backing field, so this notification is what makes the list
                // rebuild its Name row.
                await RaisePropertyChanged("DeviceDetails");
            }
        }

        /// <summary>
        /// The base version always reports success; subclasses override it to store the name.
        /// </summary>
        protected virtual ServiceResult SaveName(string newName)
        {
            return ServiceResult.IsSuccess();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Status updates are handled only between ViewAppeared and ViewDisappeared.
            _listenerDeviceStatusMessage.Subscribe(HandleDeviceStatusMessage);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _listenerDeviceStatusMessage.Unsubscribe();
        }

        private readonly MessageListener<DeviceStatusMessage> _listenerDeviceStatusMessage = new MessageListener<DeviceStatusMessage>();

        private void HandleDeviceStatusMessage(DeviceStatusMessage msg)
        {
            // Messages without a device or for another Identifier are ignored.
            if (msg.Device == null || _device.Identifier != msg.Device.Identifier) return;

            _device = msg.Device;

            // Just update the view - don't hide it because they're probably looking at the screen of a connection they just established
            RaisePropertyChanged("DeviceDetails");
            // Each property is computed from _device and has no setter, so each one is raised by
            // hand after the swap.
            RaisePropertyChanged("DeviceActionTitle");
            RaisePropertyChanged("UpdateFirmwareVisible");
            RaisePropertyChanged("ForgetDeviceVisible");
        }

        /// <summary>
        /// VirtualRod shows as "Virtual"; any other value shows its enum description; null shows as
        /// empty.
        /// </summary>
        private string ConnectedDeviceTypeDisplayName(ConnectedDeviceTypeEnum? deviceType)
        {
            if (!deviceType.HasValue) return string.Empty;

            if (deviceType == ConnectedDeviceTypeEnum.VirtualRod)
            {
                return "Virtual";
            }
            else
            {
                return deviceType.GetDescription();
            }
        }

        protected class DeviceDetailsException : Exception
        {
            public DeviceDetailsException(string message) : base(message) { }
            public DeviceDetailsException(string message, Exception innerException) : base(message, innerException) { }
        }
    }
}
