/*
 * Backs the devices list screen. It loads the service's devices plus the current Ralvitor unit,
 * sorts them by connection status and wraps each one in a DeviceViewModel for the list. Prepare
 * clears disconnected devices and turns pairing mode on; ViewDestroy turns it off once the view is
 * finishing. While the view is visible, status messages cause a reload and bullseye clicks briefly
 * highlight the matching row. The add commands check Bluetooth, network access and the Ralvitor
 * limit before opening add screens, and selecting a row opens a details screen that depends on its
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using JalvoTro.Shared;
using Nito.AsyncEx;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Providers;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition.Devices;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class DevicesViewModel : ViewModelBase
    {
        const string PairInstructionsWhenDeviceFound = "Select an option below to connect a new device.";
        const string PairInstructionsNoDevice = "Select an option below to connect a new device.";

        /// <summary>
        /// Makes LoadDevices calls take turns, so reloads started by appearance and by status
        /// messages cannot interleave their writes to Devices, PairInstructions and DevicesKnown.
        /// </summary>
        private AsyncLock _loadDevicesLock = new AsyncLock();

        private bool _devicesKnown;
        private bool _devicesConnected;

        private readonly IDevicesService _devicesService;
        private readonly IDevicesPlugin _devicesPlugin;
        private readonly IRalvitorService _ralvitorService;

        /// <summary>
        /// Set in Prepare and cleared after the first Bluetooth check in ViewAppeared, so only the
        /// first appearance presents Bluetooth dialogs.
        /// </summary>
        private bool _appearedFirstTime;

        public DevicesViewModel(IDevicesService devicesService, IDevicesPlugin devicesPlugin, IRalvitorService ralvitorService)
        {
            _devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));

            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(devicesPlugin));
            _ralvitorService = ralvitorService ?? throw new ArgumentNullException(nameof(ralvitorService));
        }

        public override void Prepare()
        {
            base.Prepare();

            _devicesService.ClearDisconnectedDevices();

            // Pairing mode stays on until ViewDestroy runs with viewFinishing true.
            _devicesService.PairingDevices = true;

            _appearedFirstTime = true;
        }

        public string PairInstructions
        {
            get { return _pairInstructions; }
            set { SetProperty(ref _pairInstructions, value); }
        }

        public bool DevicesKnown
        {
            get { return _devicesKnown; }
            // Only LoadDevices sets this and DevicesConnected.
            private set { SetProperty(ref _devicesKnown, value); }
        }

        public bool DevicesConnected
        {
            get { return _devicesConnected; }
            private set { SetProperty(ref _devicesConnected, value); }
        }

        private readonly MessageListener<DeviceStatusMessage> _listenerDeviceStatusMessage = new MessageListener<DeviceStatusMessage>();
        /// <summary>
        /// Raised by VerifyBluetoothEnabled so the view can show the matching Bluetooth prompt.
        /// </summary>
        private readonly MvxInteraction _bluetoothDisabledInteraction = new MvxInteraction();
        public IMvxInteraction BluetoothDisabledInteraction => _bluetoothDisabledInteraction;
        private readonly MvxInteraction _bluetoothUnauthorizedInteraction = new MvxInteraction();
        public IMvxInteraction BluetoothUnauthorizedInteraction => _bluetoothUnauthorizedInteraction;

        private bool UseDarkTheme
        {
            get
            {
                // Resolved from the IoC container on every read, not cached.
                var appConfig = MvvmCross.Mvx.IoCProvider.Resolve<IAppConfig>();
                return appConfig.UseDarkTheme;
            }
        }
        public bool NeedsToChangeColor => UseDarkTheme;

        public string Title { get; } = "Devices";

        public string ShopDevicesText { get; } = "SHOP NOW";

        public string FAQText { get; } = "See the FAQ.";

        public string DiscoverableDevicesHeader { get; } = "Discoverable Devices";

        private string _pairInstructions = PairInstructionsNoDevice;

        /// <summary>
        /// Order matters here: listen for status messages, set IgnoreClicks, check Bluetooth, clear
        /// the first-time flag, reload, then attach the bullseye click handler. ViewDisappeared
        /// undoes the listener, the flag and the handler.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            _listenerDeviceStatusMessage.Subscribe(HandleDeviceStatusMessage);

            _devicesService.IgnoreClicks = true;

            // don't ask for BT access on entry unless we have to
            await VerifyBluetoothEnabled(presentDialogWhenNotEnabled: _appearedFirstTime);
            _appearedFirstTime = false;

            LoadDevices(new CancellationToken(true)).Ignore();

            _devicesPlugin.BullseyeClick += HandleBullseyeClick;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _listenerDeviceStatusMessage.Unsubscribe();

            _devicesService.IgnoreClicks = false;

            _devicesPlugin.BullseyeClick -= HandleBullseyeClick;
        }

        public void BluetoothPermissionGranted()
        {
        }

        /// <summary>
        /// PoweredOff and Unauthorized return false and raise their interaction only when
        /// presentDialogWhenNotEnabled is true. Any other state returns true. The same flag is
        /// passed to GetBluetoothState.
        /// </summary>
        private async Task<bool> VerifyBluetoothEnabled(bool presentDialogWhenNotEnabled)
        {
            BluetoothState bluetoothState = await _devicesService.GetBluetoothState(presentDialogWhenNotEnabled);

            if (bluetoothState == BluetoothState.PoweredOff)
            {
                if (presentDialogWhenNotEnabled)
                {
                    _bluetoothDisabledInteraction.Raise();
                }
                return false;
            }
            else if (bluetoothState == BluetoothState.Unauthorized)
            {
                if (presentDialogWhenNotEnabled)
                {
                    _bluetoothUnauthorizedInteraction.Raise();
                }
                return false;
            }

            return true;
        }

        private void HandleDeviceStatusMessage(DeviceStatusMessage msg)
        {
            // Battery updates do not trigger a reload; every other reason reloads the whole list.
            if (msg.Reason == DeviceStatusMessage.ReasonEnum.BatteryUpdate) return;

            LoadDevices(new CancellationToken(true)).Ignore();
        }

        private MvxObservableCollection<DeviceViewModel> _devices = new MvxObservableCollection<DeviceViewModel>();

        /// <summary>
        /// The linked token cancels when either the view-destroyed source or the caller's token
        /// cancels. An OperationCanceledException from the wait or from the work below is caught,
        /// so a cancelled load ends silently and leaves the last list in place.
        /// </summary>
        private async Task LoadDevices(CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                CancellationTokenSource linkedTcs = CancellationTokenSource.CreateLinkedTokenSource(ViewDestroyedCancellationTokenSource.Token, cancelToken);

                using (await _loadDevicesLock.LockAsync(linkedTcs.Token))
                {
                    // The view may have been destroyed while this call waited for the lock, so
                    // that is checked before any work starts.
                    ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                    await _devicesService.RestoreState(ViewDestroyedCancellationTokenSource.Token);

                    List<IDevice> devices = await _devicesService.GetCurrentDevices();

                    RalvitorDeviceDetails? connectedRalvitor = _ralvitorService.CurrentDevice;
                    if (connectedRalvitor != null)
                    {
                        // The current Ralvitor unit is not among the service's devices, so it is
                        // appended here.
                        devices.Add(connectedRalvitor);
                    }

                    // Sorting uses the ConnectionStatus enum's order. The whole collection is
                    // replaced rather than edited, and the setter raises one change notification.
                    Devices = new MvxObservableCollection<DeviceViewModel>(devices.OrderBy(d => d.ConnectionStatus)
                                                                                   .Select(d => new DeviceViewModel(d))
                                                                                   .ToArray());

                    // Only Connected counts here; Connecting devices do not change the
                    // instructions or trigger the tutorial.
                    IEnumerable<IDevice> connectedDevices = devices.Where(d => d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected);

                    bool anyDevicesConnected = connectedDevices.Any();

                    PairInstructions = (anyDevicesConnected)
                        ? PairInstructionsWhenDeviceFound
                        : PairInstructionsNoDevice;

                    // True when any device is listed, whatever its status, including an appended
                    // Ralvitor unit.
                    DevicesKnown = devices.Any();

                    if (anyDevicesConnected)
                    {
                        // The tutorial helper is started without being awaited and receives only
                        // the connected devices from the new collection.
                        DeviceTutorialHelper.ShowDeviceTutorialIfNeeded(Devices.Select(d => d.Device).Where(d => d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected), GetType()).Ignore();
                    }
                }
            }
            catch (OperationCanceledException)
            {

            }
        }

        public IMvxAsyncCommand ConnectBullseyeCommand
        {
            get
            {
                // The bullseye and virtual rod commands share AddFlicCommand and differ only in
                // the bundle's device type.
                return new MvxAsyncCommand(() => AddFlicCommand(new AddDeviceBundle(AddDeviceBundle.DeviceType.Bullseye)));
            }
        }

        public IMvxAsyncCommand ConnectVRCommand
        {
            get
            {
                return new MvxAsyncCommand(() => AddFlicCommand(new AddDeviceBundle(AddDeviceBundle.DeviceType.VirtualRod)));
            }
        }

        public IMvxAsyncCommand ConnectRalvitorCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // Only one Ralvitor unit is allowed at a time. A unit that is still connecting
                    // does not trigger this message.
                    if (_ralvitorService.CurrentDevice?.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected)
                    {
                        await ShowAcknowledgement("Ralvitor Connected", "Only one Ralvitor unit can be connected at a time.", default);
                        return;
                    }

                    await this.ShowViewModelAsync<AddRalvitorViewModel>();
                });
            }
        }

        public MvxObservableCollection<DeviceViewModel> Devices
        {
            get { return _devices; }
            set { SetProperty(ref _devices, value); }
        }

        public IMvxAsyncCommand<DeviceViewModel> ShowDeviceDetailsCommand
        {
            get
            {
                return new MvxAsyncCommand<DeviceViewModel>(async item =>
                {
                    // The device is looked up again from the service by DeviceType and Identifier,
                    // so the details screen gets the service's current object. If the service no
                    // longer returns a matching device, nothing opens.
                    List<IDevice> currentDevices = await _devicesService.GetCurrentDevices();

                    IDevice? device = currentDevices.FirstOrDefault(d => d.DeviceType == item.Device.DeviceType && d.Identifier == item.Device.Identifier);
                    if (device == null) return;

                    // All three bullseye variants share one details screen, VirtualRod has its
                    // own, and every other type uses the generic DeviceDetailsViewModel.
                    if (device.ConnectedDeviceType == ConnectedDeviceTypeEnum.Bullseye ||
                        device.ConnectedDeviceType == ConnectedDeviceTypeEnum.RalvitorBullseye ||
                        device.ConnectedDeviceType == ConnectedDeviceTypeEnum.BullseyePro)
                    {
                        await this.ShowViewModelAsync<BullseyeDetailsViewModel, IDevice>(device);
                    }
                    else if (device.ConnectedDeviceType == ConnectedDeviceTypeEnum.VirtualRod)
                    {
                        await this.ShowViewModelAsync<VirtualRodDetailsViewModel, IDevice>(device);
                    }
                    else
                    {
                        await this.ShowViewModelAsync<DeviceDetailsViewModel, IDevice>(device);
                    }
                });
            }
        }

        /// <summary>
        /// Bluetooth is checked first, with dialogs allowed, then network access; only when both
        /// pass does the add screen open with the bundle.
        /// </summary>
        private async Task AddFlicCommand(AddDeviceBundle bundle)
        {
            if (!await VerifyBluetoothEnabled(presentDialogWhenNotEnabled: true))
            {
                return;
            }

            if (!HasNetworkConnectivity())
            {
                await
                      ShowAcknowledgement(
                          $"Can't Verify {bundle.DeviceName}",
                          $"You must be connected to the Internet to connect your {bundle.DeviceName} for the first time. Please connect to the Internet and try again.");
                return;
            }

            await this.ShowViewModelAsync<AddFlicViewModel, AddDeviceBundle>(bundle);
        }

        /// <summary>
        /// The row is matched by MacAddress and the first match wins. It is highlighted, Devices is
        /// raised, and after 750 ms the highlight is cleared and Devices is raised again. A click
        /// for a device not in the list does nothing.
        /// </summary>
        private async void HandleBullseyeClick(object sender, IDevice device)
        {
            DeviceViewModel? vm = _devices?.FirstOrDefault(d => d.Device.MacAddress == device.MacAddress);
            if (vm == null) return;

            vm.Highlighted = true;
            await RaisePropertyChanged(() => Devices);

            await Task.Delay(TimeSpan.FromMilliseconds(750));
            vm.Highlighted = false;
            await RaisePropertyChanged(() => Devices);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Pairing mode is turned off only when the view is finishing.
            if (viewFinishing)
            {
                _devicesService.PairingDevices = false;
            }

            base.ViewDestroy(viewFinishing);
        }
    }

    /// <summary>
    /// Wraps one list row. The device is fixed at construction, and Highlighted raises a change
    /// notification when set.
    /// </summary>
    public class DeviceViewModel : MvxViewModel
    {
        public DeviceViewModel(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        private bool _highlighted;

        public bool Highlighted
        {
            get { return _highlighted; }
            set { SetProperty(ref _highlighted, value); }
        }
    }
}
