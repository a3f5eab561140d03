/*
 * Serves as the shared base for the app's MvvmCross activities, turning view-model requests into
 * Android UI. In OnCreate it subscribes to five view-model events (URL, message, progress show and
 * hide, colored toast) and builds an ActivityHelper, and OnDestroy removes the same handlers. In
 * OnPostCreate it binds seven interaction properties and a palette command from the view model;
 * each interaction setter pairs the value with the handler that shows the matching dialog, picker,
 * action sheet or photo flow. A photo request is held as one pending action whose task is finished
 * from OnActivityResult. Share completion is coordinated between OnActivityResult and OnResume
 * through a flag.
 */
using System;
using MvvmCross.DroidX.Material;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Interaction;
using LorveNex.Droid.Helpers;
using LorveNex.Droid.Views.Subviews;
using Google.Android.Material.BottomSheet;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using PelraRio;
using PelraRio.Common.ViewModels;
using PelraRio.OldModels;
using ActionSheetAction = PelraRio.Common.Models.Interaction.ActionSheetAction;
using LorveNex.Droid.Plugins;
using Plugin.Permissions;
using Xamarin.Essentials;
using Result = Android.App.Result;

namespace LorveNex.Droid.Views
{
	/// <summary>
	/// T is constrained to ViewModelBase so the ViewModel events and interaction properties used
	/// below resolve for every subclass.
	/// </summary>
	public class ActivityBase<T> : MvxActivity<T>, IActivityBase 
		where T : ViewModelBase
	{
	    /// <summary>
	    /// Limits colored toasts: while it runs, new ones are dropped, and when it fires after its
	    /// interval (3000 ms, set in SetUpTimer) it stops itself and cancels the shown toast.
	    /// </summary>
	    private Timer _toastTimer = new Timer();
	    /// <summary>
	    /// Font name compared with a toast's IconFont to decide whether the toast icon switches to
	    /// the brands typeface asset.
	    /// </summary>
	    private string _connectedIconFont = "FontAwesome5BrandsRegular";
        public ICommand SystemPaletteChangedCommand { get; set; }

		/// <summary>
		/// Created in OnCreate with this activity and its ViewModel; most Show methods below
		/// delegate to it, so they must not be called before OnCreate.
		/// </summary>
		private ActivityHelper _helper;
        private Android.Views.InputMethods.InputMethodManager _inputMethodManager;
        /// <summary>
        /// Built in OnPostCreate; subclasses add their own bindings to it in SetupModelBindings
        /// before it is applied.
        /// </summary>
        protected MvxFluentBindingDescriptionSet<ActivityBase<T>, T> BindingSet;
		private Toast _toast;

		/// <summary>
		/// Request codes for the two photo intents, matched in OnActivityResult to send the result
		/// to the camera or gallery handler.
		/// </summary>
		private const int PickPhotoForResultId = 66;
		private const int TakePhotoForResultId = 94;
		/// <summary>
		/// The single pending photo request; SelectPhoto replaces it and cancels the old one, and
		/// every camera or gallery result clears it.
		/// </summary>
		private SelectPhotoAction _selectPhotoAction;
        private bool _askedForBackgroundLocationPermission;

        /// <summary>
        /// Each read constructs a new binding context on this activity.
        /// </summary>
        protected IMvxAndroidBindingContext MvxAndroidBindingContext => new MvxAndroidBindingContext(this, this, null);

        protected override void OnCreate(Bundle bundle)
        {
            // A non-null bundle means the activity is being recreated from saved state, so the
            // MvvmCross setup is made available and initialized before base.OnCreate and before
            // ViewModel is used below.
            if (bundle != null)
            {
                var singleton = MvxAndroidSetupSingleton.EnsureSingletonAvailable(Android.App.Application.Context);
                singleton.EnsureInitialized();
            }   
            
            base.OnCreate(bundle);

            SetUpTimer();
            
            // Subscribed after base.OnCreate, where ViewModel is available; OnDestroy removes
            // exactly these five handlers, so any new subscription needs a matching removal there.
            ViewModel.OpenWebUrl += OnShowUrl;
            ViewModel.ShowMessage += OnShowMessage;
            ViewModel.ShowProgressView += OnShowProgressView;
            ViewModel.HideProgressView += OnHideProgressView;
            ViewModel.ShowToast += OnShowColoredToast;

            _inputMethodManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);

            _helper = new ActivityHelper(this, ViewModel);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            // These bindings carry view-model values into this activity's properties, so each
            // interaction setter below runs when the view model supplies its interaction.
            BindingSet = this.CreateBindingSet<ActivityBase<T>, T>();
            BindingSet.Bind(this).For(v => v.PromptInteraction).To(vm => vm.PromptInteraction);
            BindingSet.Bind(this).For(v => v.AcknowledgeInteraction).To(vm => vm.AcknowledgeInteraction);
            BindingSet.Bind(this).For(v => v.ConfirmInteraction).To(vm => vm.ConfirmInteraction);
            BindingSet.Bind(this).For(v => v.TextInputInteraction).To(vm => vm.TextInputInteraction);
            BindingSet.Bind(this).For(v => v.DateTimeInteraction).To(vm => vm.DateTimeInteraction);
            BindingSet.Bind(this).For(v => v.ActionSheetInteraction).To(vm => vm.ActionSheetInteraction);
            BindingSet.Bind(this).For(v => v.SelectPhotoInteraction).To(vm => vm.SelectPhotoInteraction);
            BindingSet.Bind(this).For(v => v.SystemPaletteChangedCommand).To(vm => vm.SystemPaletteChangedCommand);

            // If a subclass returns false, Apply is skipped and none of the bindings take effect,
            // including the base ones above.
            var modelBindingsSuccessful = SetupModelBindings();
            if (modelBindingsSuccessful)
            {
                BindingSet.Apply();
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Null until the binding supplies the view-model command; after that, every
            // configuration change delivered to the activity runs it with a null parameter.
            SystemPaletteChangedCommand?.Execute(null);
        }

        /// <summary>
        /// Override to add bindings to BindingSet; return false to keep the whole set from being
        /// applied.
        /// </summary>
        protected virtual bool SetupModelBindings()
        {
            return true;
        }

        /// <summary>
        /// Each time the binding sets this, a new helper pairs the interaction with its handler;
        /// the getter returns null until the first set. The other interaction properties follow the
        /// same pattern.
        /// </summary>
        public IMvxInteraction<PromptAction> PromptInteraction
        {
            get { return _promptInteraction?.Interaction; }
            set { _promptInteraction = new MvxInteractionHelper<PromptAction>(value, HandlePromptRequested); }
        }

        protected void HandlePromptRequested(PromptAction action)
        {
            ShowPrompt(action);
        }
        
        private MvxInteractionHelper<PromptAction> _promptInteraction;

        public IMvxInteraction<AcknowledgeAction> AcknowledgeInteraction
        {
            get { return _acknowledgeInteraction?.Interaction; }
            set { _acknowledgeInteraction = new MvxInteractionHelper<AcknowledgeAction>(value, HandleAcknowledgeRequested); }
        }

        private void HandleAcknowledgeRequested(AcknowledgeAction action)
        {
            ShowMessage(action.Title, action.Message, action.Callback);
        }

        private MvxInteractionHelper<AcknowledgeAction> _acknowledgeInteraction;

        public IMvxInteraction<ConfirmAction> ConfirmInteraction
        {
            get { return _confirmInteraction?.Interaction; }
            set { _confirmInteraction = new MvxInteractionHelper<ConfirmAction>(value, HandleConfirmRequested); }
        }

        private void HandleConfirmRequested(ConfirmAction action)
        {
            ShowConfirm(action);
        }

        private MvxInteractionHelper<ConfirmAction> _confirmInteraction;

        public IMvxInteraction<TextInputAction> TextInputInteraction
        {
            get { return _textInputInteraction?.Interaction; }
            set { _textInputInteraction = new MvxInteractionHelper<TextInputAction>(value, HandleTextInputRequested); }
        }

        private void HandleTextInputRequested(TextInputAction action)
        {
            ShowTextInput(action);
        }

        private MvxInteractionHelper<TextInputAction> _textInputInteraction;

        public IMvxInteraction<DateTimeAction> DateTimeInteraction
        {
            get { return _dateTimeInteraction?.Interaction; }
            // Like ShowTextInput, this handler uses the static InteractionHelper rather than
            // _helper.
            set { _dateTimeInteraction = new MvxInteractionHelper<DateTimeAction>(value, ShowDateOrTimePicker); }
        }

        public void ShowDateOrTimePicker(DateTimeAction action)
        {
            InteractionHelper.GetDateAndOrTime(this, action);
        }

        private MvxInteractionHelper<DateTimeAction> _dateTimeInteraction;

        public IMvxInteraction<SelectPhotoAction> SelectPhotoInteraction
        {
            get => _selectPhotoInteraction?.Interaction;
            set => _selectPhotoInteraction = new MvxInteractionHelper<SelectPhotoAction>(value, SelectPhoto);
        }

        public void SelectPhoto(SelectPhotoAction action)
        {
            // Only one photo request is tracked; an older unfinished one is cancelled so code
            // awaiting its task is not left waiting.
            if (_selectPhotoAction != null)
            {
                _selectPhotoAction.TaskCompletionSource.TrySetCanceled();
            }

            _selectPhotoAction = action;

            // Camera and gallery use different request codes so OnActivityResult can pick the
            // right reader; any other source launches nothing and the action stays pending until
            // it is replaced.
            switch (action.PhotoSource)
            {
                case PelraRio.Common.Models.Enums.PhotoSource.Camera:
                    ImageHelper.OpenCameraForResult(this, TakePhotoForResultId);
                    break;
                case PelraRio.Common.Models.Enums.PhotoSource.Gallery:
                    ImageHelper.PickPhotoForResult(this, PickPhotoForResultId);
                    break;
            }
        }
        
        private MvxInteractionHelper<SelectPhotoAction> _selectPhotoInteraction;

        public IMvxInteraction<ActionSheetAction> ActionSheetInteraction
        {
            get { return _actionSheetInteraction?.Interaction; }
            set { _actionSheetInteraction = new MvxInteractionHelper<ActionSheetAction>(value, ShowActionSheet); }
        }

        private void ShowActionSheet(ActionSheetAction action)
        {
            // Selecting an item dismisses the sheet, and a dismiss does not raise the dialog's
            // cancel event, so OnCancelled runs only when the user backs out or taps outside.
            var bottomSheetView = new ActionSheet(this, action);

            var bottomSheet = new BottomSheetDialog(this);
            bottomSheet.SetContentView(bottomSheetView);
            bottomSheet.CancelEvent += (sender, e) => action.OnCancelled?.Invoke();
            bottomSheetView.ItemSelected += (sender, e) => bottomSheet.Dismiss();
            bottomSheet.Show();
        }

        private MvxInteractionHelper<PelraRio.Common.Models.Interaction.ActionSheetAction> _actionSheetInteraction;
        /// <summary>
        /// Set by OnActivityResult for the share request code, then read and cleared by the next
        /// OnResume.
        /// </summary>
        private bool _nativeShareOptionWasOnlyJustNowSelected;

        protected override void OnDestroy()
		{
			base.OnDestroy();

		    // Detaches and disposes the toast timer, then removes the five view-model handlers
		    // added in OnCreate.
		    _toastTimer.Elapsed -= CloseToastAutomatically;
		    _toastTimer.Dispose();
            ViewModel.OpenWebUrl -= OnShowUrl;
			ViewModel.ShowMessage -= OnShowMessage;
            ViewModel.ShowProgressView -= OnShowProgressView;
            ViewModel.HideProgressView -= OnHideProgressView;
            ViewModel.ShowToast -= OnShowColoredToast;
        }

		/// <summary>
		/// This method and the ones after it forward to the ActivityHelper created in OnCreate.
		/// </summary>
		public void ShowNotFound()
		{
			_helper.ShowNotFound();
		}

		public void ShowBadLogin()
		{
			_helper.ShowBadLogin();
		}

		public void ForceLogin()
		{
			_helper.ForceLogin();
		}

		public void ShowTimeoutMessage()
		{
			_helper.ShowTimeoutMessage();
		}

		public void ShowNoNetworkMessage()
		{
			_helper.ShowNoNetworkMessage();
		}

		public void HandleServerResultsFail(EnumServerResult serverResult)
		{
			_helper.HandleServerResultsFail(serverResult);
		}

		public void ShowToast(string msg, ToastLength duration, GravityFlags gravity = GravityFlags.Bottom)
		{
			_helper.ShowToast(msg, duration, gravity);
		}

		public void ShowMessage(string title, string message, Action callback = null)
		{
			_helper.ShowMessage(title, message, callback);
		}

        public void ShowPrompt(PromptAction action)
        {
            _helper.ShowPrompt(action);
        }

        public void ShowConfirm(ConfirmAction action)
        {
            _helper.ShowConfirm(action);
        }

        public void ShowTextInput(TextInputAction action)
        {
            InteractionHelper.GetInputFromUser(this, this, action);
        }

        public void HideProgressView()
        {
            _helper.HideProgressView();
        }

        /// <summary>
        /// These private handlers adapt view-model event arguments to the public show and hide
        /// methods.
        /// </summary>
        private void OnHideProgressView(object o, EventArgs eventArgs)
        {
            HideProgressView();
        }

        private void OnShowProgressView(object o, ViewModelBase.ProgressViewEventArgs args)
        {
            ShowProgressView(args.Title, args.Message);
        }

        private void OnShowMessage(object o, ViewModelBase.MessageEventArgs args)
        {
            ShowMessage(args.Title, args.Message, args.Callback);
        }

        public void ShowProgressView(string title, string message, GravityFlags gravityFlag)
        {
            _helper.ShowProgressView(title, message, gravityFlag);
        }

        public void ShowProgressView(string title, string message)
        {
            _helper.ShowProgressView(title, message);
        }

        public void OnShowUrl(object sender, PelraRio.Common.ViewModels.ViewModelBase.UrlEventArgs args)
        {
            // Opens the URL with ACTION_VIEW, letting the system choose an app to handle it.
            var uri = Android.Net.Uri.Parse(args.Url);
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        private void OnShowColoredToast(object o, ViewModelBase.ToastEventArgs e)
        {
            // Drops this toast if the previous one was shown less than the timer interval ago; for
            // example, a second toast 1 s after the first is ignored, while one after 3 s is
            // shown.
            if (_toastTimer.Enabled) return;
            RunOnUiThread(() =>
            {
                // Used for custom toast position with custom background color. Default toast has rounded corner.
                var toastView = LayoutInflater.Inflate(Resource.Layout.colored_toast,
                    FindViewById<ViewGroup>(Resource.Id.colored_toast_container));
                // Background and text colors arrive as color strings and are parsed with
                // Color.ParseColor.
                toastView.SetBackgroundColor(Color.ParseColor(e.BackgroundColor));

                var toastIcon = toastView.FindViewById<FATextView>(Resource.Id.toast_image);
                toastIcon.Text = e.ToastIcon;
                toastIcon.SetTextColor(Color.ParseColor(e.TextColor));

                // Only the exact font name in _connectedIconFont swaps the icon to the brands
                // font; any other value keeps the view's default typeface.
                if (e.IconFont == _connectedIconFont)
                {
                    toastIcon.Typeface = Typeface.CreateFromAsset(Assets, "FontAwesome5-Brands.otf");
                }

                var toastText = toastView.FindViewById<TextView>(Resource.Id.toastText);
                toastText.Text = e.Message;
                toastText.SetTextColor(Color.ParseColor(e.TextColor));

                // Shown at the top across the full width; the Long duration is cut short when the
                // timer cancels the toast after 3 s.
                _toast = new Toast(this);
                _toast.SetGravity(GravityFlags.Top | GravityFlags.FillHorizontal, 0, 0);
                _toast.Duration = ToastLength.Long;
                _toast.View = toastView;
                _toast.Show();

                // Started inside the UI-thread callback after Show, so the drop check above
                // applies from the moment this toast is up.
                _toastTimer.Start();
            });
        }

	    /// <summary>
	    /// Called in OnCreate, so the handler and interval are in place before any toast can start
	    /// the timer.
	    /// </summary>
	    private void SetUpTimer()
	    {
	        _toastTimer.Elapsed += CloseToastAutomatically;
	        _toastTimer.Interval = TimeSpan.FromSeconds(3).TotalMilliseconds;
	    }

        /// <summary>
        /// Disabling the timer makes it fire once per toast and opens OnShowColoredToast to new
        /// toasts again.
        /// </summary>
        private void CloseToastAutomatically(object sender, EventArgs args)
	    {
	        _toastTimer.Enabled = false;
	        _toast.Cancel();
	    }

	    /// <summary>
	    /// Adds or clears the window's keep-screen-on flag, for subclasses that need the display to
	    /// stay lit.
	    /// </summary>
	    protected void KeepScreen(bool keepScreenOn)
		{
			if (keepScreenOn)
			{
				Window.AddFlags(WindowManagerFlags.KeepScreenOn);
			}
			else
			{
				Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
			}
		}

        protected override void OnResume()
        {
            base.OnResume();

            // A pending share task is completed with true on resume unless OnActivityResult has
            // just flagged a chosen share target. For example, result Ok sets the flag, this
            // resume only clears it, and the following resume completes the task.
            if (ShareService.ShareTcs?.Task?.IsCompleted == false && !_nativeShareOptionWasOnlyJustNowSelected)
            {
                ShareService.ShareTcs.TrySetResult(true);
            }

            // Clearing it here limits the flag's effect to the first resume after the share
            // result.
            if (_nativeShareOptionWasOnlyJustNowSelected) _nativeShareOptionWasOnlyJustNowSelected = false;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Request code 42069 marks the share flow's result. It only sets the flag that
            // OnResume reads, because OnActivityResult runs before OnResume. A share sheet left
            // with back (Canceled) sets no flag: the user is back, and that resume ends the share.
            if (requestCode == 42069)
            {
                _nativeShareOptionWasOnlyJustNowSelected = resultCode != Result.Canceled;
            }
            else if (requestCode == TakePhotoForResultId)
            {
                HandleTakePhotoResult(resultCode);
            }
            else if (requestCode == PickPhotoForResultId)
            {
                // The picked image's URI comes from the result intent; data is null-checked, so a
                // missing intent passes a null URI on.
                HandlePickPhotoResult(resultCode, data?.Data);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the results to both permission libraries first, so their awaited requests
            // complete before the extra location check.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // You have to request access to get further permissions, but it behaves differently
            // on Android 9 and under, so we can only ask for Android 10+
            // https://developer.android.com/training/location/permissions
            if ((int)Build.VERSION.SdkInt < 29) return;

            // Returns if AccessBackgroundLocation is already granted, or if AccessCoarseLocation
            // is not granted, so background access is requested only on top of granted location
            // access.
            var hasForeground = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.AccessBackgroundLocation) == Android.Content.PM.Permission.Granted;
            if (hasForeground) return;
            var hasBackground = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted;
            if (!hasBackground) return;
            if (_askedForBackgroundLocationPermission) return;

            // Set before requesting, so the result of this request, which re-enters this method,
            // does not trigger another request from this activity instance.
            _askedForBackgroundLocationPermission = true;
            var permissionsRequest = new string[] { global::Android.Manifest.Permission.AccessBackgroundLocation };
            AndroidX.Core.App.ActivityCompat.RequestPermissions(this, permissionsRequest, 1);
        }

		private void HandleTakePhotoResult(Result result)
		{
		    try
		    {
		        // A result with no pending action is logged and ignored; because the finally block
		        // clears the field on every path, a second result for the same request also ends
		        // here.
		        if (_selectPhotoAction == null)
		        {
		            LoggingService.LogException(new PhotoException("Photo result received but no pending SelectPhotoAction"));
                    return;
                }

                // Outcome mapping: Canceled cancels the task, any other non-Ok result faults it
                // with a logged PhotoException, and Ok reads the captured photo from temporary
                // storage using the action's CompressionRatio.
                if (result == Result.Canceled)
		        {
		            _selectPhotoAction.TaskCompletionSource.TrySetCanceled();
		            return;
                }

                if (result != Result.Ok)
		        {
		            var exception = new PhotoException($"Intent returned result {result}");
                    LoggingService.LogException(exception);
                    _selectPhotoAction.TaskCompletionSource.TrySetException(exception);
                    return;
                }

                // A failure while reading the photo is wrapped, logged and set on the task rather
                // than thrown out of OnActivityResult.
                try
                {
                    var photoData = ImageHelper.GetPhotoDataFromTemporaryStorage(this, _selectPhotoAction.CompressionRatio);
		            _selectPhotoAction.TaskCompletionSource.TrySetResult(photoData);
                }
                catch (Exception e)
                {
                    var exception = new PhotoException("Failed to retrieve photo.", e);
                    LoggingService.LogException(exception);
                    _selectPhotoAction.TaskCompletionSource.TrySetException(exception);
                    return;
		        }
            }
		    finally
		    {
                // Cleared on every path, including the early returns, so each request is finished
                // at most once.
                _selectPhotoAction = null;
		    }
		}

		/// <summary>
		/// Follows the same flow as HandleTakePhotoResult, but reads the image from the URI
		/// returned by the gallery picker.
		/// </summary>
		private void HandlePickPhotoResult(Result result, Android.Net.Uri uri)
		{
            try
            {
                if (_selectPhotoAction == null)
                {
                    LoggingService.LogException(new PhotoException("Photo result received but no pending SelectPhotoAction"));
                    return;
                }

                if (result == Result.Canceled)
                {
                    _selectPhotoAction.TaskCompletionSource.TrySetCanceled();
                    return;
                }

                if (result != Result.Ok)
                {
                    var exception = new PhotoException($"Photo load failed (result {result})");
                    LoggingService.LogException(exception);
                    _selectPhotoAction.TaskCompletionSource.TrySetException(exception);
                    return;
                }

                try
                {
                    var photoData = ImageHelper.GetBitmapDataFromUri(this, uri, _selectPhotoAction.CompressionRatio);
                    _selectPhotoAction.TaskCompletionSource.TrySetResult(photoData);
                }
                catch (Exception e)
                {
                    var exception = new PhotoException("Failed to retrieve photo.", e);
                    LoggingService.LogException(exception);
                    _selectPhotoAction.TaskCompletionSource.TrySetException(exception);
                    return;
                }
            }
            finally
            {
                _selectPhotoAction = null;
            }
        }

        /// <summary>
        /// Private exception type used to log photo failures and fault the pending task, keeping
        /// the inner exception when reading the photo failed.
        /// </summary>
        private class PhotoException : Exception
        {
            public PhotoException(string message)
                : base(message)
            {

            }

            public PhotoException(string message, Exception innerException)
                : base(message, innerException)
            {

            }
        }
    }
}
