/*
 * Drives a "go live" screen for a fishing trip through the states Intro, GoingLive, Live and
 * Error, where setting State rewrites every bound display property at once. Prepare stores the
 * skip flag before Initialize runs, and Initialize either fetches the link of a trip already live,
 * goes live at once when the intro is skipped or turned off in settings, or shows the intro. The
 * single button acts on the current state: it goes live from Intro or Error and shares from Live.
 * The screen closes with a GoLiveResult saying whether the caller should start the trip and go
 * live, share the link, or do nothing.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using PelraRio.Common.Services.Trips;
using Wellaro.LogicCommand;

namespace PelraRio.Common.ViewModels.FishMode
{
    /// <summary>
    /// Navigation parameter; SkipIntro bypasses the intro text and goes straight to going live.
    /// </summary>
    public class GoLiveParams
    {
        public bool SkipIntro { get; set; }
    }

    /// <summary>
    /// Returned on close; ShareLink is set only when State is Share.
    /// </summary>
    public class GoLiveResult
    {
        public GoLiveResultState State;
        public string ShareLink;
    }

    public class GoLiveIntroViewModel : ViewModelBase, IMvxViewModel<GoLiveParams, GoLiveResult>
    {
        public struct SettingsKeys
        {
            /// <summary>
            /// Gives the full key "GoLive.DontShowGoLiveIntro".
            /// </summary>
            private const string Prefix = "GoLive.";
            public const string DontShowGoLiveIntro = Prefix + "DontShowGoLiveIntro";
        }

        private bool _skipIntro;

        /// <summary>
        /// Fields start with the Intro display values, so the screen is correct even if setting
        /// State to Intro changes nothing.
        /// </summary>
        private string _bodyText = _introBodyText;
        private bool _showDontShow = true;
        private bool _showSpinner = false;
        private string _buttonText = _goLiveButtonText;
        private bool _enableButton = true;
        private Color _iconColor = _redColor;
        private bool _centerBody = false;
        private string _title = _goLiveTitle;
        private string _liveUrl = string.Empty;

        /// <summary>
        /// FromArgb with three values gives fully opaque colors.
        /// </summary>
        private static readonly Color _redColor = Color.FromArgb (255, 0, 0);
        private static readonly Color _greenColor = Color.FromArgb (0, 255, 0);
        private static readonly Color _yellowColor = Color.FromArgb (249, 182, 22);
        private const string _introBodyText = "Go Live with your fishing trip and share your fishing experience with friends and other anglers. You will be given a public link so others can follow along.";
        private const string _goingLiveBodyText = "Going Live...";
        private const string _liveText = "You're Live on ANGLR!";
        private const string _errorText = "An error has occurred. Please try again.";
        private bool _dontShowAgain;
        private const string _goLiveButtonText = "Go Live";
        private const string _shareButtonText = "Share";
        private const string _tryAgainButtonText = "Try Again";
        private const string _goLiveTitle = "Go Live";
        private const string _liveTitle = "Live";

        private GoLiveState _state;


        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand ButtonCommand => new MvxAsyncCommand (HandleButtonPressed);

        public string BodyText {
            get => _bodyText;
            set => SetProperty (ref _bodyText, value);
        }

        public bool DontShowAgain {
            get => _dontShowAgain;
            set => SetProperty (ref _dontShowAgain, value);
        }

        public bool ShowDontShow {
            get => _showDontShow;
            set => SetProperty (ref _showDontShow, value);
        }

        public bool ShowSpinner {
            get => _showSpinner;
            set => SetProperty (ref _showSpinner, value);
        }

        public string ButtonText {
            get => _buttonText;
            set => SetProperty (ref _buttonText, value);
        }

        public bool EnableButton {
            get => _enableButton;
            set => SetProperty (ref _enableButton, value);
        }

        public Color IconColor {
            get => _iconColor;
            set => SetProperty (ref _iconColor, value);
        }

        public bool CenterBody {
            get => _centerBody;
            set => SetProperty (ref _centerBody, value);
        }

        public string Title {
            get => _title;
            set => SetProperty (ref _title, value);
        }

        /// <summary>
        /// Returns early on an unchanged value, so setting Error twice does not reset a BodyText
        /// written after the first set. Example: GoingLive shows the spinner, disables the button,
        /// turns the icon yellow, centres the body and keeps the title "Go Live".
        /// </summary>
        public GoLiveState State {
            get => _state;
            set {
                if (_state == value) return;
                _state = value;

                // Any value not listed falls back to the intro text.
                BodyText = value switch {
                    GoLiveState.Intro => _introBodyText,
                    GoLiveState.GoingLive => _goingLiveBodyText,
                    GoLiveState.Live => _liveText,
                    GoLiveState.Error => _errorText,
                    _ => _introBodyText,
                };

                ShowDontShow = value == GoLiveState.Intro;

                ShowSpinner = value == GoLiveState.GoingLive;

                ButtonText = value switch {
                    GoLiveState.Live => _shareButtonText,
                    GoLiveState.Error => _tryAgainButtonText,
                    _ => _goLiveButtonText
                };

                EnableButton = value != GoLiveState.GoingLive;

                IconColor = value switch {
                    GoLiveState.Live => _greenColor,
                    GoLiveState.GoingLive => _yellowColor,
                    _ => _redColor
                };

                CenterBody = value switch {
                    GoLiveState.Live => true,
                    GoLiveState.GoingLive => true,
                    _ => false
                };

                Title = value == GoLiveState.Live ? _liveTitle : _goLiveTitle;
            }

        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override async Task Initialize ()
        {
            await base.Initialize ();

            // For a trip that is already live, GoLive is called again to get the link, and the
            // screen goes straight to Live or Error.
            if (TripService.TripIsLive) {
                var shareResult = await TripService.GoLive ();
                if (shareResult.Failure) {
                    State = GoLiveState.Error;
                    // Set after State because the State setter writes the generic error text; the
                    // service's message replaces it.
                    BodyText = shareResult.FailureMessage;
                } else {
                    _liveUrl = shareResult.Payload;
                    State = GoLiveState.Live;
                }
                return;
            }

            // The seen event is logged only when the trip was not already live.
            LoggingService.LogEvent("GoLiveSeen", default, default, false);

            var settingResult = LocalDataService.GetSetting (SettingsKeys.DontShowGoLiveIntro);

            // Goes live without the intro if the parameter asked for it or the saved setting is
            // exactly the string "true".
            if (_skipIntro || (settingResult.Success && settingResult.Payload == "true")) {
                await GoLive ();
            } else {
                State = GoLiveState.Intro;
            }
        }

        private Task HandleButtonPressed ()
        {
            // In GoingLive the button is disabled, and any other state falls through to a
            // completed task.
            switch (_state) {
                case GoLiveState.Intro:
                    if (DontShowAgain) {
                        // The setting is only ever written as "true"; leaving the box unchecked
                        // does not clear an earlier choice.
                        LocalDataService.SaveSetting (SettingsKeys.DontShowGoLiveIntro, "true");
                    }
                    return GoLive ();
                case GoLiveState.Error:
                    return GoLive ();
                case GoLiveState.Live:
                    return Share ();
            }

            return Task.CompletedTask;
        }

        private async Task GoLive ()
        {
            // Set before any await, so the spinner and disabled button appear while the request
            // runs.
            State = GoLiveState.GoingLive;

            try {
                // With no trip running, the screen closes with StartAndGoLive and leaves the next
                // step to the caller.
                if (TripService.TripRunning) {
                    var goLiveResult = await TripService.GoLive ();
                    if (goLiveResult.Failure) {
                        State = GoLiveState.Error;
                        BodyText = goLiveResult.FailureMessage;
                        return;
                    }

                    _liveUrl = goLiveResult.Payload;
                    State = GoLiveState.Live;
                    LoggingService.LogEvent("WentLive", default, default, true);
                } else {
                    var result = new GoLiveResult {
                        State = GoLiveResultState.StartAndGoLive
                    };
                    await NavigationService.Close (this, result);
                }
            } catch (Exception e) {
                State = GoLiveState.Error;
                LoggingService.LogException (new GoLiveException ("Failed to go live", e));
            }
        }

        private async Task Share ()
        {
            // Closes the screen and hands the live link to the caller for sharing.
            var result = new GoLiveResult {
                State = GoLiveResultState.Share,
                ShareLink = _liveUrl
            };
            LoggingService.LogEvent("SharedFromGoLive", default, default, true);
            await NavigationService.Close (this, result);
        }

        protected override Task CloseAsync ()
        {
            // A plain close reports DoNothing, so the caller can tell it apart from share or start
            // results.
            return NavigationService.Close (this, new GoLiveResult { State = GoLiveResultState.DoNothing });
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so _skipIntro is set by the time Initialize
        /// reads it.
        /// </summary>
        public void Prepare (GoLiveParams parameter)
        {
            _skipIntro = parameter.SkipIntro;
        }
    }
}
