/*
 * Serves as the shared base for the app's MvvmCross view models. It resolves common services from
 * the IoC container at construction, forwards UI requests to the attached view through events and
 * MvxInteraction objects, and exposes navigation and command helpers. Dialog helpers raise an
 * interaction that carries a callback and return a task the view completes when the user answers,
 * so callers simply await the choice. When a view appears, a background minimum-version check may
 * run; its result lands in static state shared by all view models and, when an upgrade is
 * required, leads to a logout or a message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models.Extensions;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Managers;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Palettes;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.LocalStorage;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using OxyPlot;
using Plugin.Connectivity;
using Wellaro.LogicCommand;
using Xamarin.Auth;
using Xamarin.Essentials;
using Color = OxyPlot.OxyColor;

namespace PelraRio.Common.ViewModels
{
    /// <summary>
    /// Every service field is resolved from the container when the view model is constructed, so
    /// the container must be set up before any subclass is created.
    /// </summary>
    public class ViewModelBase : MvxViewModel, IActiveViewModel
    {
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        protected readonly IPreferencesProvider PreferencesProvider = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
        protected readonly SubscriptionDataService SubscriptionDataService = Mvx.IoCProvider.Resolve<SubscriptionDataService>();
        protected readonly WaypointDataService WaypointDataService;

        protected readonly TripService TripService = Mvx.IoCProvider.Resolve<TripService>();
        protected readonly ICatchDataService CatchDataService = Mvx.IoCProvider.Resolve<ICatchDataService>();
        protected MvxInteraction<SiwaAction> _siwaInteractionss;
        protected readonly TripDataService TripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
        protected readonly ChallengeDataService ChallengeDataService = Mvx.IoCProvider.Resolve<ChallengeDataService>();
        protected readonly ISpeciesDataService SpeciesDataService = Mvx.IoCProvider.Resolve<ISpeciesDataService>();
        protected ILocationService LocationService { get; } = Mvx.IoCProvider.Resolve<ILocationService>();
        protected readonly IDeviceSpecific DeviceSpecific = Mvx.IoCProvider.Resolve<IDeviceSpecific>();
        protected readonly ApiService ApiService = Mvx.IoCProvider.Resolve<ApiService>();
        protected readonly LocalDataService LocalDataService = Mvx.IoCProvider.Resolve<LocalDataService>();
        protected readonly IAppConfig AppConfig = Mvx.IoCProvider.Resolve<IAppConfig>();
        protected readonly IMvxMainThreadAsyncDispatcher MainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();

        protected string ErrorTitle { get; } = "Error";
        private const string _urlToZaldevanShop = "https://fishing-app.example/shop";
        private const string _urlToZaldevanFAQ = "https://fishing-app.example/faqs/";
        /// <summary>
        /// Built on each read so the current user id from LoginManager is embedded in the shared
        /// link's query string.
        /// </summary>
        private string _shareZaldevanText => $"Check out the Zaldevan App!\n\nhttps://app.adjust.com/ADJUST_TRACKER_TOKEN?fallback=https%3A%2F%2Fmy.fishing-app.example/register?campaign={LoginManager.UserId}";
        private const string _termsOfServiceURL = "https://fishing-app.example/terms-privacy/";
        private const string _techSupportUrl = "https://fishing-app-support.example/servicedesk/customer/portal/1/group/1/create/1";
       
        /// <summary>
        /// Views subscribe to these events to show toasts, pages, messages, progress and input
        /// blocking. The Invoke helpers below raise them; with nothing subscribed, raising is a
        /// no-op, and InvokeWebUrl and InvokeShowMessage also log.
        /// </summary>
        public event EventHandler<ToastEventArgs> ShowToast;
        public event EventHandler<UrlEventArgs> OpenWebUrl;
        public event EventHandler<MessageEventArgs> ShowMessage;
        public event EventHandler<ProgressViewEventArgs> ShowProgressView;
        public event EventHandler HideProgressView;
        public event EventHandler<PreventUserInteractionEventArgs> PreventUserInteraction;

        /// <summary>
        /// Static, so one successful check covers every view model for a day; it stays null until
        /// the first successful request, which keeps ShouldCheckMinVersion true.
        /// </summary>
        private static DateTime? _lastCheckedMinVersion;
        /// <summary>
        /// Null means unknown and false means current; only true triggers HandleMustUpgrade, and
        /// the value is shared across all view models.
        /// </summary>
        protected static bool? MustUpgrade;

        /// <summary>
        /// Each dialog helper below raises one of these interactions; the bound view shows the
        /// request and completes its callback or task source.
        /// </summary>
        protected MvxInteraction<PromptAction> _promptInteraction = new MvxInteraction<PromptAction>();
        public MvxInteraction<PromptAction> PromptInteraction => _promptInteraction;

        protected MvxInteraction<AcknowledgeAction> _acknowledgeInteraction = new MvxInteraction<AcknowledgeAction>();
        public IMvxInteraction<AcknowledgeAction> AcknowledgeInteraction => _acknowledgeInteraction;

        protected MvxInteraction<ConfirmAction> _confirmInteraction = new MvxInteraction<ConfirmAction>();
        public IMvxInteraction<ConfirmAction> ConfirmInteraction => _confirmInteraction;

        protected MvxInteraction<TextInputAction> _textInputInteraction = new MvxInteraction<TextInputAction>();
        public IMvxInteraction<TextInputAction> TextInputInteraction => _textInputInteraction;

        protected MvxInteraction<DateTimeAction> _dateTimeInteraction = new MvxInteraction<DateTimeAction>();
        public IMvxInteraction<DateTimeAction> DateTimeInteraction => _dateTimeInteraction;

        protected MvxInteraction<SelectPhotoAction> _selectPhotoInteraction = new MvxInteraction<SelectPhotoAction>();
        public MvxInteraction<SelectPhotoAction> SelectPhotoInteraction => _selectPhotoInteraction;

        protected MvxInteraction<ActionSheetAction> _actionSheetInteraction = new MvxInteraction<ActionSheetAction>();
        public MvxInteraction<ActionSheetAction> ActionSheetInteraction => _actionSheetInteraction;

        /// <summary>
        /// Commands are created anew on every property read, so each binding gets a fresh instance
        /// rather than a cached one.
        /// </summary>
        public IMvxCommand OpenUpTheShop => new MvxCommand(BrowseTheShop);
        public IMvxCommand OpenUpTheFAQ => new MvxCommand(BrowseTheFAQ);
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(CloseAsync);

        public IMvxCommand SystemPaletteChangedCommand => new MvxCommand(HandleSystemPaletteChanged);

        private bool UseDarkTheme => AppConfig.UseDarkTheme;
        /// <summary>
        /// A new palette object is created on each read, chosen by the dark theme setting in
        /// AppConfig; toasts read their text and background colors from it.
        /// </summary>
        public IPalette OldPalette => UseDarkTheme ? (IPalette)new PaletteDark() : new PaletteLight();

        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        /// <summary>
        /// Subscribed in ViewCreated to the static palette-changed event; raising the ColorPalette
        /// change makes bindings re-read the palette from the container.
        /// </summary>
        protected virtual void AppPaletteChanged(object sender, Type type) => this.RaisePropertyChanged(nameof(this.ColorPalette));

        public virtual string ViewName
        {
            get
            {
                // Derived from the runtime type name, e.g. FeedViewModel becomes Feed; every
                // occurrence of the suffix is removed, and the result keys the shown and hidden
                // view logging.
                string name = this.GetType().Name;
                name = name.Replace("ViewModel", string.Empty);
                return name;
            }
        }
        protected static bool _suppressPostRewardNavigation { get; set; }

        protected ViewModelBase()
        {
            // Unlike the field initializers above, this resolution fails with an explicit
            // exception if the container returns null.
            this.WaypointDataService = Mvx.IoCProvider.Resolve<WaypointDataService>() ?? throw new Exception("Failed to resolve WaypointDataService");
        }

        /// <summary>
        /// True only when a trip is running and began within the last 24 hours; e.g. a trip started
        /// 30 hours ago no longer counts as fresh.
        /// </summary>
        private bool FreshActiveTrip => TripService.TripRunning && TripService.TripStart > DateTime.Now.AddDays(-1);

        /// <summary>
        /// A check is due when no fresh trip is running and either none has succeeded yet or the
        /// last success is over a day old; e.g. a last success 25 hours ago with no trip gives
        /// true.
        /// </summary>
        private bool ShouldCheckMinVersion => !FreshActiveTrip && (_lastCheckedMinVersion == null || _lastCheckedMinVersion < DateTime.Now.AddDays(-1));

        /// <summary>
        /// Its token is passed to the minimum-version request; it is cancelled in ViewDestroy only
        /// when the view is finishing.
        /// </summary>
        protected readonly CancellationTokenSource ViewDestroyedCancellationTokenSource = new CancellationTokenSource();

        public override void ViewCreated()
        {
            base.ViewCreated();
            this._promptInteraction = new MvxInteraction<PromptAction>();
            this._acknowledgeInteraction = new MvxInteraction<AcknowledgeAction>();
            // The event is static, so this handler keeps the view model reachable until
            // ViewDestroy removes it; the subscribe and unsubscribe calls must stay paired.
            AppColorPaletteExtensions.ColorPaletteChanged += AppPaletteChanged;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancels pending work that uses this token, such as the minimum-version request,
            // before teardown; a view model that outlives its view keeps the token.
            if (viewFinishing) this.ViewDestroyedCancellationTokenSource?.Cancel();
            AppColorPaletteExtensions.ColorPaletteChanged -= AppPaletteChanged;
            base.ViewDestroy(viewFinishing);
        }

        public string AppVersion => $"{DeviceSpecific.Version.Major}.{DeviceSpecific.Version.Minor}.{DeviceSpecific.Version.Build}";

        public override void ViewAppeared()
        {
            // Runs only when a check is due and the device is online; otherwise the timestamp is
            // unchanged, so a later appearance tries again.
            if (ShouldCheckMinVersion && CrossConnectivity.Current.IsConnected)
            {
                // Fire-and-forget on a thread-pool thread so the network call does not block the
                // view.
                Task.Run(async () =>
                {
                    //Ensure there is a valid API Access Token prior to asking for the minimum version
                    DataManager.RefreshTokenIfNeeded();
                    try
                    {
                        var result = await ApiService.GetMinimumVersion(DeviceSpecific.Platform, this.ViewDestroyedCancellationTokenSource.Token);
                        if (result.Success)
                        {
                            // The timestamp is set only on success, so a failed request leaves the
                            // next appearance free to retry.
                            _lastCheckedMinVersion = DateTime.Now;
                            // E.g. an installed 2.3.0 against a reported minimum of 2.4.0 gives
                            // true.
                            MustUpgrade = DeviceSpecific.Version < result.Payload;
                            // Marshalled to the UI thread because HandleMustUpgrade may show a
                            // message or navigate.
                            await this.RunOnUIThread(() => this.HandleMustUpgrade());
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                });
            }
            // Acts on the value left by an earlier check, since the request above finishes later;
            // this is how a required upgrade takes effect on later view changes.
            this.HandleMustUpgrade();
            LoggingService.LogViewShown(this.ViewName);
        }

        private void HandleMustUpgrade()
        {
            if (MustUpgrade != true) return;

            // The initial login screen only shows a message. Every other view model runs
            // LogoutCommand, which itself refuses while a trip is running.
            if (this is InitialLoginViewModel)
            {
                this.InvokeShowMessage("New App version available", "Please upgrade from the App store now.");
            }
            else
            {
                //If needed, we will log this person out when switching from one View to another
                this.LogoutCommand.Execute();
            }
        }

        protected string GetUserDisplayName()
        {
            // Falls back from first name to handle to email; whitespace-only names count as
            // missing, and the email is returned as is, even if empty.
            if (!string.IsNullOrWhiteSpace(LoginManager.UserFirstName)) return LoginManager.UserFirstName;
            else if (!string.IsNullOrWhiteSpace(LoginManager.UserHandle)) return LoginManager.UserHandle;
            return LoginManager.UserEmail;
        }

        public override void ViewDisappeared() => LoggingService.LogViewHidden(this.ViewName);

        public async Task ShowDefaultView()
        {
            // The landing screen is the map while a trip runs and the feed otherwise.
            if (!this.TripService.TripRunning)
            {
                await this.ShowViewModelAsync<FeedViewModel>();
            }
            else
            {
                await this.ShowViewModelAsync<FishMapViewModel>();
            }
        }

        protected async Task<bool> ShowConfirmation(string title, string message, CancellationToken cancelToken = default)
        {
            var action = new ConfirmAction(title, message);
            // The view answers by completing the action's task source; the await below suspends
            // until then.
            this._confirmInteraction.Raise(action);
            try
            {
                return await action.TaskCompletionSource.Task.WaitAsync(cancelToken);
            }
            catch (OperationCanceledException)
            {
                // A cancelled caller token is rethrown; a cancellation that comes from the
                // action's own task source reads as the user declining, so false is returned.
                if (cancelToken.IsCancellationRequested) throw;
                return false;
            }
        }

        protected Task<string> ShowPrompt(string title, string message, string primaryActionText, string secondaryActionText, string ternaryActionText = null, CancellationToken cancelToken = default)
        {
            var tcs = new TaskCompletionSource<string>();
            var action = new PromptAction(title, message, primaryActionText, secondaryActionText, (selection) => tcs.TrySetResult(selection), ternaryActionText);
            this._promptInteraction.Raise(action);

            // WaitAsync stops the wait when the token is cancelled but leaves the task source
            // pending; the first reported selection wins because TrySetResult ignores later calls.
            return tcs.Task.WaitAsync(cancelToken);
        }

        protected Task<string> ShowTextInput(string title, string message, string placeholder = null, string prefilledText = null, 
            TextInputType inputType = TextInputType.Text, string confirmButtonText = "Save", CancellationToken cancelToken = default)
        {
            var tcs = new TaskCompletionSource<string>();

            var action = new TextInputAction(title, message, placeholder, inputType, prefilledText, TextFormat.Normal, confirmButtonText);
            action.Callback = text => tcs.TrySetResult(text);
            // Dismissing the input yields null, so callers must treat null as cancelled and an
            // empty string as a real answer.
            action.Cancelled = () => tcs.TrySetResult(null);

            this._textInputInteraction.Raise(action);

            return tcs.Task.WaitAsync(cancelToken);
        }

        /// <summary>
        /// Takes no cancellation token; the task stays pending until the view reports a choice
        /// through the callback.
        /// </summary>
        protected Task<DateTime?> ShowDateTimePicker(DateOrTime dateOrTime, DateTime? defaultTime = null, DateTime? minTime = null, DateTime? maxTime = null)
        {
            var choice = new TaskCompletionSource<DateTime?>();

            // The picker starts at the current time when no default is given; the min and max
            // bounds are passed through unchecked.
            var action = new DateTimeAction()
            {
                DateOrTime = dateOrTime,
                DefaultDateTime = defaultTime ?? DateTime.Now,
                MinDateTime = minTime,
                MaxDateTime = maxTime,
                Callback = (datetime) => { choice.TrySetResult(datetime); },
            };

            this._dateTimeInteraction.Raise(action);

            return choice.Task;
        }

        public async Task<byte[]> SelectPhoto(PhotoSource photoSource, CancellationToken cancelToken = default)
        {
            var action = new SelectPhotoAction(photoSource, 0.95f);
            this._selectPhotoInteraction.Raise(action);

            try
            {
                var photoBytes = await action.TaskCompletionSource.Task.WaitAsync(cancelToken);
                // Discards a photo that arrived just as the token was cancelled.
                if (cancelToken.IsCancellationRequested) return null;

                // Null or zero-length data counts as a failed load; the error dialog is awaited,
                // so this method returns only after the user dismisses it.
                if (photoBytes == null || photoBytes.Length == 0)
                {
                    await this.ShowAcknowledgement(this.ErrorTitle, "Failed to load photo.");
                    return null;
                }
                return photoBytes;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception e)
            {
                await this.ShowAcknowledgement(this.ErrorTitle, e.Message);
                return null;
            }
        }

        protected Task ShowAcknowledgement(string title, string message, CancellationToken cancelToken = default)
        {
            var tcs = new TaskCompletionSource<bool>();
            // The task completes with true when the user dismisses the dialog; token cancellation
            // is its only other outcome.
            var action = new AcknowledgeAction(title, message, () => tcs.TrySetResult(true));

            this._acknowledgeInteraction.Raise(action);

            return tcs.Task.WaitAsync(cancelToken);
        }

        /// <summary>
        /// Thin wrappers over the navigation service; the ForResult variants return the result the
        /// target view model closes with.
        /// </summary>
        protected Task ShowViewModelAsync<T>()
                where T : IMvxViewModel => this.NavigationService.Navigate<T>();

        protected Task<TResult> ShowViewModelForResult<T, TResult>()
                where T : IMvxViewModelResult<TResult>
                      where TResult : class => this.NavigationService.Navigate<T, TResult>();

        protected Task<TResult> ShowViewModelForResult<T, TParameter, TResult>(TParameter parameter)
                where T : IMvxViewModel<TParameter, TResult>
                      where TResult : class => this.NavigationService.Navigate<T, TParameter, TResult>(parameter);

        protected Task ShowViewModelAsync<T, TParameter>(TParameter presentationBundle)
                    where T : IMvxViewModel<TParameter> => this.NavigationService.Navigate<T, TParameter>(presentationBundle);

        /// <summary>
        /// Each command navigates to a fixed view model by wrapping the generic method group in a
        /// new async command.
        /// </summary>
        public IMvxAsyncCommand CommandToRegister => new MvxAsyncCommand(ShowViewModelAsync<RegisterViewModel>);
        public IMvxAsyncCommand ShowFishMapCommand => new MvxAsyncCommand(ShowViewModelAsync<FishMapViewModel>);
        public IMvxAsyncCommand ShowLogbookCommand => new MvxAsyncCommand(ShowViewModelAsync<LogbookViewModel>);
        public IMvxAsyncCommand ShowMainViewModel => new MvxAsyncCommand(ShowViewModelAsync<MainViewModel>);
        public IMvxAsyncCommand ShowExploreTabCommand => new MvxAsyncCommand(ShowViewModelAsync<FeedViewModel>);
        public IMvxAsyncCommand ShowGearCommand => new MvxAsyncCommand(ShowViewModelAsync<GearViewModel>);
        public IMvxAsyncCommand ShowSettingsCommand => new MvxAsyncCommand(ShowViewModelAsync<SettingsViewModel>);
        public IMvxAsyncCommand ShowProfileCommand => new MvxAsyncCommand(ShowViewModelAsync<LocalUserProfileViewModel>);
        public IMvxAsyncCommand ShowInitialLogin => new MvxAsyncCommand(ShowViewModelAsync<InitialLoginViewModel>);
        public IMvxCommand ShowTermsOfService => new MvxCommand(OpenTermsOfService);

        public IMvxCommand LogoutCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Logout is refused while a trip runs. Otherwise the heartbeat stops before
                    // the login state is cleared, the tabs are reset, and the app returns to the
                    // initial login screen.
                    if (TripService.TripRunning)
                    {
                        this.InvokeShowMessage("Trip Running", "You must end your current trip before you log out.");
                    }
                    else
                    {
                        // Progress wraps only the synchronous teardown steps below.
                        InvokeShowProgress();
                        Mvx.IoCProvider.Resolve<HeartbeatService>().StopService();
                        LoginManager.Logout();
                        BottomNavBar.BottomNavBarViewModel.ResetTabs();
                        // Progress is hidden before navigation starts; the cast runs the async
                        // command through its synchronous Execute, so the navigation is not
                        // awaited.
                        InvokeHideProgress();
                        ((IMvxCommand)this.ShowInitialLogin).Execute();
                    }
                });
            }
        }

        /// <summary>
        /// Prefers the estimated location and falls back to the last observed one; null when
        /// neither exists.
        /// </summary>
        public MvxGeoLocation LastKnownLocation => LocationService.LastEstimatedLocation ?? LocationService.LastObservedLocation;

        protected Task RunOnUIThread(Action action)
        {
            return MainThreadDispatcher.ExecuteOnMainThreadAsync(action);
        }

        /// <summary>
        /// The value is captured into a local inside the dispatched delegate and read only after
        /// the dispatch task finishes.
        /// </summary>
        protected async Task<T> RunOnUIThread<T>(Func<T> func)
        {
            T retval = default(T);
            await MainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                retval = func.Invoke();
            });
            return retval;
        }

        /// <summary>
        /// The async lambda binds to the dispatcher overload taking Func&lt;Task&gt;, whose
        /// completion the outer await waits for, so retval holds func's result on return.
        /// </summary>
        protected async Task<T> RunOnUIThread<T>(Func<Task<T>> func)
        {
            T retval = default(T);
            await MainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                retval = await func.Invoke();
            });
            return retval;
        }

        private void BrowseTheShop() => this.InvokeWebUrl(_urlToZaldevanShop);

        private void BrowseTheFAQ() => this.InvokeWebUrl(_urlToZaldevanFAQ);

        public void OpenTermsOfService() => this.InvokeWebUrl(_termsOfServiceURL);

        protected void OpenTechSupport() => this.InvokeWebUrl(_techSupportUrl);

        public void StopLocationUpdates(string whyMessage)
        {
            // The reason string is forwarded to the location service with each stop or start
            // request.
            LocationService.Stop(whyMessage);
        }

        public void StartLocationUpdates(string whyMessage)
        {
            LocationService.Start(whyMessage);
        }

        public Task ShowLogin()
        {
            return this.ShowViewModelAsync<LoginViewModel>();
        }

        protected virtual async Task CloseAsync()
        {
            // Closes this view model through the navigation service; subclasses override this to
            // add work before closing.
            await this.NavigationService.Close(this);
        }

        protected virtual void HandleSystemPaletteChanged()
        {
            AppColorPaletteExtensions.HandleChangeRequestedFromOS();
        }

        protected void InvokeWebUrl(string url)
        {
            // A missing subscriber is logged as an exception rather than thrown, so the user sees
            // nothing happen.
            if (this.OpenWebUrl == null)
            {
                LoggingService.LogException(new NotImplementedException("Nothing subscribed to OpenWebUrl when trying to open " + url));
            }
            else
            {
                this.OpenWebUrl.Invoke(this, new UrlEventArgs(url));
            }
        }

        public void InvokeToast(string message, string toastIcon = null, string iconFont = null, string toastBackgroundColor = null)
        {
            // The text color always comes from the current palette; icon, font and background are
            // optional and may be null.
            this.ShowToast?.Invoke(this, new ToastEventArgs(message, toastIcon, iconFont, toastBackgroundColor, this.OldPalette.ToastText));
        }

        public void InvokeShowMessage(string title, string message)
        {
            // The missing handler is logged, then the null-conditional call makes the message a
            // no-op.
            if (this.ShowMessage == null) LoggingService.LogException(new NotImplementedException($"ShowMessage needs to have a handler wired up in your Controller, Activity, Fragment, etc.  Class: {this.GetType()}"));
            this.ShowMessage?.Invoke(this, new MessageEventArgs(title, message));
        }

        public class ProgressViewEventArgs : EventArgs
        {
            public string Title { get; }
            public string Message { get; }
            public ProgressViewEventArgs(string title, string message)
            {
                this.Title = title;
                this.Message = message;
            }
        }

        protected void InvokeShowProgress(string title = null, string message = null)
        {
            this.ShowProgressView?.Invoke(this, new ProgressViewEventArgs(title, message));
        }

        protected void InvokeHideProgress()
        {
            this.HideProgressView?.Invoke(this, EventArgs.Empty);
        }
        public class PreventUserInteractionEventArgs : EventArgs
        {
            public bool ShouldPrevent { get; }
            public PreventUserInteractionEventArgs(bool shouldPrevent)
            {
                this.ShouldPrevent = shouldPrevent;
            }
        }
        protected void InvokePreventUserInteraction(bool shouldPrevent)
        {
            this.PreventUserInteraction?.Invoke(this, new PreventUserInteractionEventArgs(shouldPrevent));
        }

        public class UrlEventArgs : EventArgs
        {
            private readonly string _url;
            public string Url => _url;

            public UrlEventArgs(string url)
            {
                this._url = url;
            }
        }

        public class ToastEventArgs : EventArgs
        {
            private readonly string _message;
            private readonly string _backgroundColor;
            private readonly string _toastIcon;
            private readonly string _iconFont;
            private readonly string _textColor;

            public string Message => _message;
            public string BackgroundColor => _backgroundColor;
            public string ToastIcon => _toastIcon;
            public string IconFont => _iconFont;
            public string TextColor => _textColor;

            public ToastEventArgs(string message, string toastIcon, string iconFont, string backgroundColor, string textColor)
            {
                this._message = message;
                this._backgroundColor = backgroundColor;
                this._textColor = textColor;
                this._toastIcon = toastIcon;
                this._iconFont = iconFont;
            }
        }

        public class MessageEventArgs : EventArgs
        {
            public string Message { get; }
            public string Title { get; }
            /// <summary>
            /// Optional; InvokeShowMessage never sets it, so messages raised there carry a null
            /// callback.
            /// </summary>
            public Action Callback { get; }

            public MessageEventArgs(string title, string message, Action callback = null)
            {
                Message = message;
                Title = title;
                Callback = callback;
            }
        }

        public class AuthEventArgs : EventArgs
        {
            private readonly OAuth2Authenticator authenticator;
            public OAuth2Authenticator GetAuthenticator()
            {
                return this.authenticator;
            }

            /// <summary>
            /// The ref parameter is read once, so later reassignments of the caller's variable are
            /// not seen by this instance.
            /// </summary>
            public AuthEventArgs(ref OAuth2Authenticator _auth)
            {
                this.authenticator = _auth;
            }
        }

        /// <summary>
        /// Icon name and font used for the device connect and disconnect toasts.
        /// </summary>
        private const string _connectedToastIcon = "bluetooth-b";
        private const string _connectedIconFont = "FontAwesome5BrandsRegular";

        private const string _fishModeTutorialHasBeenViewed = "FishModeTutorialViewed";
        public bool FishModeTutorialHasBeenViewed
        {
            get
            {
                // Stored in preferences under a fixed key, so the flag survives restarts and is
                // shared by every view model.
                return this.PreferencesProvider.GetPreferenceBool(_fishModeTutorialHasBeenViewed);
            }
            set
            {
                this.PreferencesProvider.SavePreferenceBool(_fishModeTutorialHasBeenViewed, value);
            }
        }

        private const string _premiumTrialPromptHasBeenShownKey = "PremiumTrialPromptHasBeenShown";
        protected bool PremiumTrialMessageHasBeenShown
        {
            get => this.PreferencesProvider.GetPreferenceBool(_premiumTrialPromptHasBeenShownKey);
            set => this.PreferencesProvider.SavePreferenceBool(_premiumTrialPromptHasBeenShownKey, value);
        }

        protected const string _proTrialPromptTitle = "PRO Features Unlocked!";
        protected const string _proTrialPromptBody = "Enjoy PRO maps and waypoint exporting until your trial expires on ";

        /// <summary>
        /// With fromCache the cached value is read synchronously, otherwise the service is queried;
        /// if either throws, the error is logged and (None, null) is returned.
        /// </summary>
        public async Task<(MapSubscription SubscriptionType, DateTimeOffset? Expiry)> GetSubscriptionInfoAsync(bool fromCache)
        {
            var subscriptionInfo = (MapSubscription.None, expiry: default(DateTimeOffset?));
            try
            {
                subscriptionInfo = fromCache ? this.SubscriptionDataService.GetCachedSubscription() : await this.SubscriptionDataService.GetSubscription();
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "ViewModelBase failed to update subscription status");
            }
            return subscriptionInfo;
        }

        #region Subscription_Purchasing

        public IMvxAsyncCommand SubscriptionUpsellCommand => new MvxAsyncCommand(UpsellSubscription);

        public virtual async Task UpsellSubscription()
        {
            // Without connectivity the purchase screen is not opened and a message is shown
            // instead.
            if (this.HasNetworkConnectivity())
            {
                await this.ShowViewModelAsync<UpsellWebViewViewModel>();
            }
            else
            {
                this.InvokeShowMessage("No connection", "You need an internet connection to purchase ZALDEVAN PRO features");
            }
        }

        public bool HasNetworkConnectivity() => CrossConnectivity.Current.IsConnected;


        #endregion

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Logs each state restore with the concrete type name.
            LoggingService.LogEvent($"Reloading {this.GetType().Name} from bundle");
        }

        /// <summary>
        /// The task is already running when passed in, so progress surrounds only the await; the
        /// finally block hides it on failure too, and exceptions still reach the caller.
        /// </summary>
        protected async Task AwaitWithProgress(Task task, string title = null, string message = null)
        {
            this.InvokeShowProgress(title, message);
            try
            {
                await task;
            }
            finally
            {
                this.InvokeHideProgress();
            }
        }

        protected async Task<T> AwaitWithProgress<T>(Task<T> task, string title = null, string message = null)
        {
            this.InvokeShowProgress(title, message);
            try
            {
                return await task;
            }
            finally
            {
                this.InvokeHideProgress();
            }
        }

        public async Task<bool> InformUserWhyWeNeedBackgroundLocationAccess()
        {
            // Returns the user's answer from the confirm dialog, which is false when the dialog's
            // own source is cancelled.
            return await this.ShowConfirmation("Location Access", "This app collects location data to enable Trip Recording even when the app is closed or not in use.  We only use background location data while Trip Recording.");
        }

        public IMvxCommand ShowPrivacyCommand => new MvxCommand(() =>
        {
            var items = new List<ActionSheetItem>();
            // Raises an action sheet with only a title, an empty item list and a callback that
            // does nothing.
            var action = new ActionSheetAction("Private Details\n\nThis data is visible only to you and your friends.", string.Empty, () => { }, items.ToArray());
            this._actionSheetInteraction.Raise(action);
        });

        /// <summary>
        /// Opens the platform share sheet with the invite text, which embeds the current user id.
        /// </summary>
        public IMvxAsyncCommand InviteFriendCommand => new MvxAsyncCommand(async () => await Share.RequestAsync(new ShareTextRequest { Text = this._shareZaldevanText }));

        protected virtual void HandleMessage_DeviceStatusMessage(DeviceStatusMessage message)
        {
            // Other statuses are ignored; e.g. a Connected message with no device info produces
            // the toast "Device Connected".
            if (message.Status == DeviceStatusMessage.StatusEnum.Connected || message.Status == DeviceStatusMessage.StatusEnum.Disconnected)
            {
                var statusString = message.Status == DeviceStatusMessage.StatusEnum.Connected ? "Connected" : "Disconnected";
                var message1 = $"{message.Device?.ConnectedDeviceType?.GetDescription() ?? "Device"} {statusString}";
                this.InvokeToast(message1, _connectedToastIcon, _connectedIconFont, this.OldPalette.DeviceToastBackground);
            }
        }

        public double ScreenWidth => this.GetScreenWidth();

        private double GetScreenWidth()
        {
            double screenWidth = 0;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The pixel width divided by the density gives device-independent units; e.g. 1080
                // pixels at density 3 gives 360.
                screenWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            });
            return screenWidth;
        }
    }
}
