/*
 * Drives the pairing screen for a virtual rod. Prepare clears disconnected devices, Initialize
 * checks Bluetooth and starts scanning in pairing mode, and ViewAppeared subscribes to device
 * status and verification messages. Connection messages decide whether to show a message, log, or
 * move on; moving on and view destruction both stop scanning, clear pairing mode and unsubscribe.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodConnectViewModel : BaseContentViewModel
    {
        #region Variables
        /// <summary>
        /// The view subscribes to these interactions to show dialogs when Bluetooth is off or not
        /// permitted.
        /// </summary>
        private readonly MvxInteraction _bluetoothDisabledInteraction = new MvxInteraction();
        private readonly MvxInteraction _bluetoothUnauthorizedInteraction = new MvxInteraction();

        /// <summary>
        /// The listeners are created once and subscribed only in ViewAppeared, so messages arriving
        /// before the view appears are not handled here.
        /// </summary>
        private readonly MessageListener<DeviceStatusMessage> _listenerDeviceStatusMessage =
            new MessageListener<DeviceStatusMessage>();
        private readonly MessageListener<CantVerifyBullseyeMessage> _listenerCantVerifyBullseye =
            new MessageListener<CantVerifyBullseyeMessage>();

        private readonly IDevicesService _devicesService;
        private readonly ApiService _apiService;
        #endregion // Variables

        #region Properties

        public override string HeaderText => "Let's Get Started!";
        public override string DetailsText => "Press and hold the button on the end of the rod to pair it to the ZALDEVAN app.";
        public override bool ShowBackgroundImage => false;
        public override bool ShowCallToActionButton => false;

        public IMvxInteraction BluetoothDisabledInteraction => _bluetoothDisabledInteraction;
        public IMvxInteraction BluetoothUnauthorizedInteraction => _bluetoothUnauthorizedInteraction;
        #endregion // Properties

        #region Constructors

        public VirtualRodConnectViewModel(IDevicesService devicesService, ApiService apiService)
        {
            _devicesService = devicesService;
            _apiService = apiService;
        }
        #endregion // Constructors

        #region Overrides

        /// <inheritdoc />
        public override void Prepare()
        {
            base.Prepare();

            _devicesService.ClearDisconnectedDevices();
        }

        /// <inheritdoc />
        public override async Task Initialize()
        {
            // Scanning starts only when Bluetooth is neither powered off nor unauthorized;
            // otherwise it waits for BluetoothPermissionGranted.
            if (await VerifyBluetoothEnabled(true))
            {
                StartScanning();
            }

            await base.Initialize();
        }

        /// <summary>
        ///     Called when the Bluetooth permission has been granted.
        /// </summary>
        public void BluetoothPermissionGranted() => StartScanning();

        /// <summary>
        /// Starts discovery, reconnects remembered devices and turns on pairing mode; ViewDestroy
        /// and NavigateToNextPage undo the scan and the pairing flag.
        /// </summary>
        private void StartScanning()
        {
            _devicesService.StartScanning();
            _devicesService.ConnectToKnownDevices();
            _devicesService.PairingDevices = true;
        }

        /// <inheritdoc />
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _devicesService.StopScanning();
            _devicesService.PairingDevices = false;
            _listenerDeviceStatusMessage?.Unsubscribe();
            _listenerCantVerifyBullseye?.Unsubscribe();

            base.ViewDestroy(viewFinishing);
        }

        /// <inheritdoc />
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            _listenerDeviceStatusMessage.Subscribe(HandleDeviceStatusMessage);
            _listenerCantVerifyBullseye.Subscribe(HandleCantVerifyBullseyeMessage);
        }

        private void HandleCantVerifyBullseyeMessage(CantVerifyBullseyeMessage msg)
        {
            InvokeShowMessage(
                "Can't Verify Connected Device",
                "You must be connected to the Internet to connect your Connected Device for the first time. Please connect to the Internet and try again.");
        }

        /// <summary>
        /// Acts only on Connected statuses from Flic1 devices. The device is then swapped for the
        /// stored record with the same MAC address, and its type and gear id choose the outcome.
        /// </summary>
        private async void HandleDeviceStatusMessage(DeviceStatusMessage msg)
        {
            if (msg.DeviceType == DeviceType.Flic1)
            {
                if (msg.Status == DeviceStatusMessage.StatusEnum.Connected)
                {
                    var device = msg.Device;
                    // The device from the message is stored in the shared onboarding data before
                    // the stored record replaces the local variable, so the shared entry holds the
                    // message's device.
                    BrandOnboardingData.Data["Device"] = device;

                    var expectedDevices = await _devicesService.GetCurrentDevices();
                    // SingleOrDefault throws if more than one current device has this MAC address;
                    // with no match, the device from the message is kept.
                    var foundDevices = expectedDevices.SingleOrDefault(d => d.MacAddress == device.MacAddress);
                    if (foundDevices != null)
                    {
                        device = foundDevices;
                    }

                    // A virtual rod that already has gear with an id only gets a message, and the
                    // screen stays open.
                    if (device.ConnectedDeviceType == ConnectedDeviceTypeEnum.VirtualRod &&
                        device.UserGear?.Id != null)
                    {
                        InvokeShowMessage(
                            "Virtual Rod Already Connected",
                            "Your virtual rod is already connected.  You can now use it on a trip.");
                    }
                    else if (device.ConnectedDeviceType == ConnectedDeviceTypeEnum.Bullseye &&
                             device.UserGear?.Id == null)
                    {
                        // A bullseye without gear id cannot be verified yet, so the screen shows
                        // the same text as the CantVerifyBullseye handler.
                        InvokeShowMessage(
                            "Can't Verify Connected Device",
                            "You must be connected to the Internet to connect your Connected Device for the first time. Please connect to the Internet and try again.");
                    }
                    else if (device.ConnectedDeviceType == ConnectedDeviceTypeEnum.Bullseye)
                    {
                        // A bullseye with gear only gets logged, and the screen stays on pairing.
                        LoggingService.LogEvent("ExpectedVirtualRodConnectedBullseye", $"Connected a regular bullseye in VR onboarding.{device.MacAddress}");
                    }
                    else
                    {
                        // Reached by any other case, for example a VirtualRod whose UserGear is
                        // null, or a device of some other type.
                        await NavigateToNextPage();
                    }
                }
            }
        }

        protected override async Task NavigateToNextPage()
        {
            // Leaving repeats the ViewDestroy teardown, so scanning stops and the handlers receive
            // no more messages once navigation starts.
            _devicesService.StopScanning();
            _devicesService.PairingDevices = false;
            _listenerDeviceStatusMessage?.Unsubscribe();
            _listenerCantVerifyBullseye?.Unsubscribe();

            await base.NavigateToNextPage();
        }

        #endregion

        #region Requirement Validators

        /// <summary>
        /// Returns false for PoweredOff or Unauthorized and raises the matching interaction only
        /// when the flag is set; every other state counts as enabled. The flag is also passed to
        /// GetBluetoothState.
        /// </summary>
        private async Task<bool> VerifyBluetoothEnabled(bool presentDialogWhenNotEnabled)
        {
            var bluetoothState = await _devicesService.GetBluetoothState(presentDialogWhenNotEnabled);
            if (bluetoothState == BluetoothState.PoweredOff)
            {
                if (presentDialogWhenNotEnabled)
                {
                    _bluetoothDisabledInteraction.Raise();
                }
                return false;
            }

            if (bluetoothState == BluetoothState.Unauthorized)
            {
                if (presentDialogWhenNotEnabled)
                {
                    _bluetoothUnauthorizedInteraction.Raise();
                }
                return false;
            }

            return true;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each read of this property builds a new MvxCommand; the command logs the visit and then
        /// opens the page.
        /// </summary>
        public IMvxCommand LearnMoreCommand => new MvxCommand(() =>
        {
            LoggingService.LogEvent("Virtual Rod Connect - LearnMore visited");
            InvokeWebUrl("https://rods.example/virtualrod/");
        });

        public IMvxCommand TroubleshootingCommand => new MvxCommand(() =>
        {
            LoggingService.LogEvent("Virtual Rod Connect - Troubleshoot visited");
            InvokeWebUrl("https://rods.example/virtualrod/troubleshoot/");
        });

        #endregion // Commands
    }
}
