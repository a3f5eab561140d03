/*
 * Runs the add screen for a Ralvitor device, reusing the searching, still-searching, connected and
 * error display of BaseAddDeviceViewModel. While the view is shown it listens for
 * DeviceType.Ralvitor status messages. A Discovered message makes the Ralvitor service connect to
 * that device, and a Connected message moves the base into its connected state. The user can also
 * type an IP address through ConnectByIpCommand, which cancels the timeout, asks the service to
 * connect to that address and shows a connecting message. The connected state that follows still
 * arrives as a status message.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Ralvitor;
using MvvmCross;
using MvvmCross.Commands;
using Nito.AsyncEx;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Exception = System.Exception;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class AddRalvitorViewModel : BaseAddDeviceViewModel
    {
        /// <summary>
        /// Resolved from the MvvmCross IoC container when the view model is constructed, so
        /// IRalvitorService must be registered by then.
        /// </summary>
        private IRalvitorService _ralvitorService = Mvx.IoCProvider.Resolve<IRalvitorService>();

        protected override string _deviceName => "Ralvitor";
        protected override string _infoUrl => "https://www.reelmark.example/ralvitor";
        protected override string _imageName => "ralvitor_hsd12.png";

        protected override string _bodyInitial => "Connect your Ralvitor to your phone's WiFi hotspot to connect with Reelmark.\n\nIf the device is not automatically discovered, you can also enter its IP address to connect directly.";
        /// <summary>
        /// The still-searching state keeps the same instructions and changes only the header.
        /// </summary>
        protected override string _bodyNoneFound => _bodyInitial;
        protected override string _bodyConnected => "Ralvitor connected! Press OK to continue.";
        protected override string _bodyError => "An error has occurred. Please try again or contact Reelmark support for further assistance.";

        protected override string _headerInitial => "Searching...";
        protected override string _headerNoneFound => "Still Searching...";
        protected override string _headerConnected => "Connected!";
        protected override string _headerError => "Error";

        public string ConnectByIpText => "Connect by IP Address";
        /// <summary>
        /// A const is fixed at compile time, so using _ipRegexPattern before its declaration works.
        /// A match that passes the one-second timeout throws RegexMatchTimeoutException, which the
        /// general catch in ConnectByIp turns into the error prompt.
        /// </summary>
        private static readonly Regex _ipRegex = new Regex(_ipRegexPattern, RegexOptions.None, TimeSpan.FromSeconds(1));
        private const string _ipRegexPattern = @"^\d+\.\d+\.\d+\.\d+$";

        private readonly MessageListener<DeviceStatusMessage> _deviceStatusListener = new MessageListener<DeviceStatusMessage>();

        private bool _showConnectByIp = true;

        public IMvxAsyncCommand ConnectByIpCommand => new MvxAsyncCommand(ConnectByIp);
        public bool ShowConnectByIp { get => _showConnectByIp; set => SetProperty(ref _showConnectByIp, value); }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            _deviceStatusListener.Subscribe(HandleDeviceStatusMessage);
        }

        public override void ViewDisappeared()
        {
            _deviceStatusListener.Unsubscribe();

            base.ViewDisappeared();
        }

        protected override void StartScanning()
        {
            _ralvitorService.StartScanning();
        }

        protected override void StopScanning()
        {
            _ralvitorService.StopScanning();
        }

        private void HandleDeviceStatusMessage(DeviceStatusMessage msg)
        {
            if (msg.DeviceType != DeviceType.Ralvitor)
                return;
            //Track the device status
            LogDeviceStatus(msg);

            // The cast assumes a Discovered Ralvitor message carries RalvitorDeviceDetails; any
            // other device object makes it throw InvalidCastException.
            if (msg.Status == DeviceStatusMessage.StatusEnum.Discovered)
            {
                //Connect to the discovered device.
                _ralvitorService.Connect((RalvitorDeviceDetails)msg.Device);
            }
            else if (msg.Status == DeviceStatusMessage.StatusEnum.Connected)
            {
                HandleConnected();
            }
        }

        private async Task ConnectByIp()
        {
            try
            {
                var input = await ShowTextInput("Connect Manually",
                                                "Enter the IP address of your device:",
                                                placeholder: "xxx.xxx.xxx.xxx",
                                                prefilledText: null,
                                                inputType: TextInputType.IpAddress,
                                                confirmButtonText: "Connect");

                // A null input ends the command without changing the screen.
                if(input == null)
                    return;

                var match = _ipRegex.Match(input);
                if (!match.Success)
                {
                    await ShowAcknowledgement("Error", "Invalid IP address entered.");
                    return;
                }

                // Cancelling the timeout first keeps the 16-second still-searching text from
                // replacing the connecting message set below.
                CancelTimeout();
                _ralvitorService.Connect(input);
                Header = _headerInitial;
                Body = $"Connecting to device at {input}...";
                ShowConnectByIp = false;
            }
            catch (OperationCanceledException)
            {
                //Do Nothing
            }
            catch (Exception ex)
            {
                await ShowAcknowledgement("Error", "Error connecting to Ralvitor.");
            }
        }

        protected override void HandleConnected()
        {
            base.HandleConnected();
            // The manual connect option is hidden once connected, the same as after a manual
            // attempt starts.
            ShowConnectByIp = false;
        }
    }
}
