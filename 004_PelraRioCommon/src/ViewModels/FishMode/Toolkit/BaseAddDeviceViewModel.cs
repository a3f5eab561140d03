/*
 * Shared state machine for the add-device screens. Subclasses supply the texts and the
 * StartScanning and StopScanning hooks, and this base moves the bound Header, Body, button text
 * and visibility flags between searching, still-searching, connected and error. ViewAppeared calls
 * Start, which shows the initial text, starts a 16-second timer and starts scanning;
 * ViewDisappeared calls Stop. Subclasses call HandleConnected or OnError when their device reports
 * in, and each of these cancels the timer and stops scanning. The timer changes the screen only if
 * the state is still Searching when it fires, so any earlier transition wins.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using MvvmCross.Commands;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Exception = System.Exception;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public abstract class BaseAddDeviceViewModel : ViewModelBase
    {
        /// <summary>
        /// Each transition method updates this along with the UI properties, and
        /// DisplayTimeoutMessage reads it to decide whether the still-searching text still applies.
        /// </summary>
        private AddDeviceState _state = AddDeviceState.Stopped;

        /// <summary>
        /// Replaced on every Start so that each timer has its own token, which CancelTimeout
        /// cancels.
        /// </summary>
        private CancellationTokenSource _timeoutCts = new CancellationTokenSource();
        private readonly TimeSpan _timeout = TimeSpan.FromSeconds(16);
        private const string _buttonCancel = "Cancel";
        private const string _buttonClose = "Close";
        private const string _buttonOk = "OK";

        protected abstract string _deviceName { get;  }
        protected abstract string _infoUrl { get;  }
        protected abstract string _imageName { get;  }
        protected abstract string _bodyInitial { get;  }
        protected abstract string _bodyNoneFound { get; }
        protected abstract string _bodyConnected { get; }
        protected abstract string _bodyError { get;  }
        protected abstract string _headerInitial { get;  }
        protected abstract string _headerNoneFound { get;  }
        protected abstract string _headerConnected { get;  }
        protected abstract string _headerError { get;  }

        protected abstract void StartScanning();
        protected abstract void StopScanning();

        public string TechSupportButton => "Contact Support";
        public string TryAgainButton => "Try Again";
        private string _header;
        public string Header { get => _header; set => SetProperty(ref _header, value); }
        private string _body;
        public string Body { get => _body; set => SetProperty(ref _body, value); }
        private string _cancelCloseButtonText = _buttonCancel;
        public string CancelCloseButtonText { get => _cancelCloseButtonText; set => SetProperty(ref _cancelCloseButtonText, value); }
        private bool _scanning = true;
        public bool Scanning { get => _scanning; set => SetProperty(ref _scanning, value); }
        private string _learnMore = "Learn More";
        public string LearnMore { get => _learnMore; set => SetProperty(ref _learnMore, value); }
        private bool _showTechSupport = false;
        public bool ShowTechSupport { get => _showTechSupport; set => SetProperty(ref _showTechSupport, value); }
        private bool _showTryAgain = false;
        public bool ShowTryAgain { get => _showTryAgain; set => SetProperty(ref _showTryAgain, value); }
        public string Title => "Add " + _deviceName;

        public IMvxAsyncCommand ButtonPressedCommand => new MvxAsyncCommand(HandleCancelCloseButton);
        public IMvxAsyncCommand LearnMoreCommand => new MvxAsyncCommand(HandleLearnMore);
        public IMvxCommand TechSupportCommand => new MvxCommand(HandleTechSupport);
        public IMvxCommand TryAgainCommand => new MvxCommand(HandleTryAgain);

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Start();
        }

        /// <summary>
        /// Sends the message's type and status names plus the device identifier, MAC address and
        /// name. A null Device gives null values for those three keys instead of throwing.
        /// </summary>
        protected void LogDeviceStatus(DeviceStatusMessage msg)
        {
            var deviceType = msg.DeviceType.ToString();
            var status = msg.Status.ToString();
            var otherData = new Dictionary<string, string>
            {
                { "DeviceId", msg.Device?.Identifier },
                { "MacAddress", msg.Device?.MacAddress },
                { "Name", msg.Device?.Name }
            };
            LoggingService.LogDeviceStatus(deviceType, status, otherData);
        }

        public override void ViewDisappeared()
        {
            Stop();
            base.ViewDisappeared();
        }

        private void Start()
        {
            // Only a stopped or errored screen restarts; a call while Searching, StillSearching or
            // Connected is ignored. This means Try Again after an error, and reappearing after
            // ViewDisappeared, both start fresh.
            if (_state == AddDeviceState.Stopped || _state == AddDeviceState.Error)
            {
                Header = _headerInitial;
                Body = _bodyInitial;
                CancelCloseButtonText = _buttonCancel;
                ShowTechSupport = false;
                ShowTryAgain = false;
                Scanning = true;

                // The old token is cancelled before a new source replaces it, so an older timer
                // cannot fire into the new search.
                CancelTimeout();
                _timeoutCts = new CancellationTokenSource();
                DisplayTimeoutMessage(_timeoutCts.Token).Ignore();

                // The state is set before StartScanning, so a subclass that reports a connection
                // synchronously still ends in Connected.
                _state = AddDeviceState.Searching;
                StartScanning();
            }
        }
        private void Stop()
        {
            _state = AddDeviceState.Stopped;
            Scanning = false;
            StopScanning();
            CancelTimeout();
        }

        protected virtual void HandleConnected()
        {
            // Leaving Searching here means a timer that has already finished its delay will not
            // overwrite the connected text.
            _state = AddDeviceState.Connected;

            CancelTimeout();
            StopScanning();
            Header = _headerConnected;
            Body = _bodyConnected;
            CancelCloseButtonText = _buttonOk;
            ShowTechSupport = false;
            ShowTryAgain = false;
            Scanning = false;
        }

        protected virtual void OnError()
        {
            _state = AddDeviceState.Error;

            CancelTimeout();
            StopScanning();
            Header = _headerError;
            Body = _bodyError;
            CancelCloseButtonText = _buttonClose;
            ShowTechSupport = true;
            ShowTryAgain = true;
            Scanning = false;
        }

        private async Task DisplayTimeoutMessage(CancellationToken cancelToken)
        {
            try
            {
                // Task.Delay throws TaskCanceledException, a kind of OperationCanceledException,
                // when the token is cancelled, and the catch below swallows it. For example, a
                // connection after 5 seconds cancels the wait, so no still-searching text appears.
                await Task.Delay(_timeout, cancelToken);
                if (_state == AddDeviceState.Searching)
                {
                    _state = AddDeviceState.StillSearching;
                    Header = _headerNoneFound;
                    Body = _bodyNoneFound;
                    CancelCloseButtonText = _buttonCancel;
                    // After 16 seconds without a device the support button is offered while
                    // scanning goes on. Try Again stays hidden, and Start would ignore it in this
                    // state anyway.
                    ShowTechSupport = true;
                    ShowTryAgain = false;
                    Scanning = true;
                }
            }
            catch (OperationCanceledException)
            {
                //DoNothing
            }
        }

        protected void CancelTimeout()
        {
            // A null source counts as already cancelled through ?? true, so the method does
            // nothing in that case, and a source is cancelled at most once.
            if (_timeoutCts?.IsCancellationRequested ?? true)
                return;

            _timeoutCts?.Cancel();
        }

        private Task HandleCancelCloseButton()
        {
            // Scanning stops before the close, and Stop calls StopScanning again when the view
            // disappears.
            StopScanning();
            return CloseAsync();
        }
        private Task HandleLearnMore()
        {
            return ShowViewModelAsync<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(_infoUrl, false));
        }

        protected virtual void HandleTechSupport()
        {
            OpenTechSupport();
        }
        protected virtual void HandleTryAgain()
        {
            Start();
        }

        private enum AddDeviceState
        {
            Stopped,
            Searching,
            StillSearching,
            Connected,
            Error
        }
    }
}
