/*
 * Runs the add-button screen for DeviceType.Flic1 and Flic2 devices on top of
 * BaseAddDeviceViewModel, which owns the searching, connected and error display and the timeout.
 * Prepare stores the navigation bundle that supplies the name, image and info link. ViewAppeared
 * records the plugin's devices, listens for device status messages and plugin connection errors,
 * and then lets the base start scanning through the devices service. A Connected status from a
 * device not in that recorded set moves the base to its connected state. A connection error moves
 * it to its error state and uploads device logs.
 */
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Ralvitor;
using MvvmCross;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Exception = System.Exception;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class AddFlicViewModel : BaseAddDeviceViewModel, MvvmCross.ViewModels.IMvxViewModel<AddDeviceBundle>
    {
        /// <summary>
        /// Null until Prepare runs. The text properties below then fall back to "Device" or null,
        /// so Title reads "Add Device".
        /// </summary>
        private AddDeviceBundle _bundle;
        private readonly IDevicesService _devicesService;
        private readonly IDevicesPlugin _devicesPlugin;
        private IEnumerable<IDevice> _knownDevices;

        protected override string _deviceName => _bundle?.DeviceName ?? "Device";
        protected override string _infoUrl => _bundle?.InfoUrl;
        protected override string _imageName => _bundle?.Image;

        protected override string _bodyInitial => $"Press and hold the button on your {_deviceName} to connect.";
        protected override string _bodyNoneFound => $"Hold the button down until it connects.\n\nIf the button does not glow red when pressed, its battery may be depleted, or it may be connected to another phone.";
        protected override string _bodyConnected => $"{_deviceName} connected! Press OK to continue.";
        protected override string _bodyError => "An error has occurred. Please try again or contact Reelmark support for further assistance.";

        protected override string _headerInitial => "Searching...";
        protected override string _headerNoneFound => "Still Searching...";
        protected override string _headerConnected => "Connected!";
        protected override string _headerError => "Error";
#pragma warning disable CA1031
        private MessageListener<DeviceStatusMessage> _deviceStatusMessageListener = new MessageListener<DeviceStatusMessage>();
        /// <summary>
        /// Set only after an upload reports Success, so a failed upload is tried again on the next
        /// error or support press.
        /// </summary>
        private bool _uploadedLogs = false;
        public AddFlicViewModel(IDevicesService devicesService, IDevicesPlugin devicesPlugin)
        {
            _devicesService = devicesService;
            _devicesPlugin = devicesPlugin;
        }

        public void Prepare(AddDeviceBundle bundle)
        {
            _bundle = bundle;
        }

        public override void ViewAppeared()
        {
            // The devices are recorded and the listeners attached before base.ViewAppeared starts
            // scanning, so the filter in HandleDeviceStatusMessage is already in place for any
            // connection the scan produces.
            _knownDevices = _devicesPlugin.Devices;
            _deviceStatusMessageListener.Subscribe(HandleDeviceStatusMessage);
            _devicesPlugin.ConnectionError += HandleError;
            base.ViewAppeared();
        }

        public override void ViewDisappeared()
        {
            // Detaching both sources stops status messages or errors that arrive while the view is
            // hidden from changing its state.
            _deviceStatusMessageListener.Unsubscribe();
            _devicesPlugin.ConnectionError -= HandleError;
            base.ViewDisappeared();
        }
        private async void HandleDeviceStatusMessage(DeviceStatusMessage msg)
        {
            //Only listen for Connected statuses from Flic devices.
            if (msg.Status != DeviceStatusMessage.StatusEnum.Connected)
                return;
            // Devices in the set recorded at ViewAppeared are matched by MacAddress and ignored.
            // For example, a button paired earlier that reconnects while this screen is open does
            // not count as newly added.
            if (_knownDevices.Any(d => d.MacAddress == msg.Device.MacAddress))
                return;
            if (msg.DeviceType != DeviceType.Flic1 && msg.DeviceType != DeviceType.Flic2)
                return;
            //Track the device status
            LogDeviceStatus(msg);
            HandleConnected();
        }

        protected void HandleError(object sender, EventArgs e)
        {
            OnError();
        }

        protected override void StartScanning()
        {
            _devicesService.StartScanning();
            Scanning = true;
        }
        protected override void StopScanning()
        {
            _devicesService.StopScanning();
            Scanning = false;
        }

        protected override void OnError()
        {
            base.OnError();
            // Runs after the base has shown the error text. The upload is started without being
            // awaited, so the screen change is not held up.
            UploadLogs().Ignore();
        }

        private async Task UploadLogs()
        {
            if (_uploadedLogs)
                return;

            var result = await _devicesService.UploadDeviceLogs();
            if (result.Success)
            {
                _uploadedLogs = true;
            }
        }

        protected override void HandleTechSupport()
        {
            // Logs are sent before the support screen opens; if an earlier upload already
            // succeeded, this returns at once.
            UploadLogs().Ignore();
            base.HandleTechSupport();
        }

        private class AddFlicException : Exception
        {
            public AddFlicException(string message) : base(message)
            {
            }

            public AddFlicException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
}
