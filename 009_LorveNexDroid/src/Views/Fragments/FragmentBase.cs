/*
 * Serves as the shared base for MvvmCross fragments whose view models derive from ViewModelBase,
 * and turns view-model requests into UI on the host activity. Seven interaction properties are
 * bound to matching view-model interactions in OnViewCreated. Each setter wraps the bound
 * interaction in a helper whose handler either forwards the request to IActivityBase or, for
 * action sheets, shows a bottom sheet itself. View-model events are subscribed in OnViewModelSet
 * and removed in OnDestroy, while interactions and bindings are released in OnDestroyView. A timer
 * wired in OnCreate drops new custom toasts while one is showing and cancels each toast after
 * three seconds.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Binding.BindingContext;
using System;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels;
using PelraRio.Common;
using LorveNex.Droid.UI;
using MvvmCross;
using PelraRio.Common.Models.Interaction;
using Android.Widget;
using LorveNex.Droid.Views.Subviews;
using Google.Android.Material.BottomSheet;
using System.Timers;
using Plugin.Permissions;
using AndroidX.ConstraintLayout.Widget;
using Android.Content;
using Android.Content.PM;

namespace LorveNex.Droid.Views.Fragments
{
    public class FragmentBase<T> : MvxFragment<T>, IAnglrFragment where T : ViewModelBase
    {
        /// <summary>
        /// Holds the most recent custom toast so CloseToastAutomatically can cancel it when the
        /// timer fires.
        /// </summary>
        private Toast _toast;
        /// <summary>
        /// Runs while a toast is on screen. Its Enabled flag is the guard that drops new toast
        /// requests, and CloseToastAutomatically turns it off.
        /// </summary>
        private Timer _toastTimer = new Timer();
        public Typeface FontAwesome { get; private set; }
        /// <summary>
        /// Font name a toast request must carry in IconFont for its icon to be drawn with the
        /// Brands typeface instead of the icon view's own.
        /// </summary>
        private String _connectedIconFont = "FontAwesome5BrandsRegular";
        /// <summary>
        /// Created in OnViewCreated; subclasses add their own bindings to it in SetupModelBindings
        /// before it is applied.
        /// </summary>
        protected MvxFluentBindingDescriptionSet<FragmentBase<T>, T> BindingSet;

        private MvxInteractionHelper<PromptAction> _promptInteraction;
        
        private MvxInteractionHelper<ActionSheetAction> _actionSheetInteraction;

        private MvxInteractionHelper<AcknowledgeAction> _acknowledgeInteraction;

        private MvxInteractionHelper<ConfirmAction> _confirmInteraction;

        private MvxInteractionHelper<TextInputAction> _textInputInteraction;

        private MvxInteractionHelper<SelectPhotoAction> _selectPhotoInteraction;

        private MvxInteractionHelper<DateTimeAction> _dateTimeInteraction;

        /// <summary>
        /// Casts the host activity on each access, so the host must implement IActivityBase or
        /// every handler that forwards through here throws InvalidCastException.
        /// </summary>
        protected IActivityBase ActivityBase => (IActivityBase)Activity;
        public override Android.Views.View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Reloaded each time the view is created, so SetIcon and any subclass code that reads
            // FontAwesome must run after this point.
            FontAwesome = Typeface.CreateFromAsset (this.Host.Assets, "FontAwesome5-Solid.otf");

            return base.OnCreateView(inflater, container, savedInstanceState);
        }
        
        /// <summary>
        /// The getter returns null until the binding has set a value. Each set builds a new helper
        /// that links the new interaction to HandleAcknowledgeRequested, the same pattern the other
        /// six interaction properties follow.
        /// </summary>
        public IMvxInteraction<AcknowledgeAction> AcknowledgeInteraction
        {
            get
            {
                return _acknowledgeInteraction?.Interaction;
            }

            set
            {
                _acknowledgeInteraction = new MvxInteractionHelper<AcknowledgeAction>(value, HandleAcknowledgeRequested);
            }
        }

        public IMvxInteraction<ConfirmAction> ConfirmInteraction
        {
            get
            {
                return _confirmInteraction?.Interaction;
            }

            set
            {
                _confirmInteraction = new MvxInteractionHelper<ConfirmAction>(value, HandleConfirmRequested);
            }
        }
        
        private void HandleConfirmRequested(ConfirmAction action)
        {
            ActivityBase.ShowConfirm(action);
        }
        public IMvxInteraction<TextInputAction> TextInputInteraction
        {
            get
            {
                return _textInputInteraction?.Interaction;
            }

            set
            {
                _textInputInteraction = new MvxInteractionHelper<TextInputAction>(value, HandleTextInputRequested);
            }
        }
        public IMvxInteraction<SelectPhotoAction> SelectPhotoInteraction
        {
            get
            {
                return _selectPhotoInteraction?.Interaction;
            }

            set
            {
                // Unlike the other interactions, this one uses the public SelectPhoto method as
                // its handler.
                _selectPhotoInteraction = new MvxInteractionHelper<SelectPhotoAction>(value, SelectPhoto);
            }
        }

        public void SelectPhoto(SelectPhotoAction action)
        {
            ActivityBase.SelectPhoto(action);
        }

        private void HandleTextInputRequested(TextInputAction action)
        {
            ActivityBase.ShowTextInput(action);
        }

        /// <summary>
        /// Builds a new binding context from the current Context on every read. The layout inflater
        /// holder is null when Context does not implement IMvxLayoutInflaterHolder.
        /// </summary>
        protected IMvxAndroidBindingContext MvxAndroidBindingContext
        {
            get
            {
                return new MvxAndroidBindingContext(Context, Context as IMvxLayoutInflaterHolder);
            }
        }

        /// <summary>
        /// Hook for subclasses to add bindings to BindingSet after the seven interaction bindings.
        /// Returning false leaves the whole set unapplied, including those interaction bindings.
        /// </summary>
        protected virtual bool SetupModelBindings()
        {
            return true;
        }

        public override void OnViewCreated (View view, Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);

            // The set must exist before SetupModelBindings runs, since subclass overrides write
            // into it.
            BindingSet = this.CreateBindingSet<FragmentBase<T>, T>();

            BindingSet.Bind(this).For(v => v.PromptInteraction).To(vm => vm.PromptInteraction);

            BindingSet.Bind(this).For(v => v.ActionSheetInteraction).To(vm => vm.ActionSheetInteraction);

            BindingSet.Bind (this).For (v => v.AcknowledgeInteraction).To (vm => vm.AcknowledgeInteraction);

            BindingSet.Bind (this).For (v => v.ConfirmInteraction).To (vm => vm.ConfirmInteraction);

            BindingSet.Bind(this).For(v => v.TextInputInteraction).To(vm => vm.TextInputInteraction);

            BindingSet.Bind(this).For(v => v.DateTimeInteraction).To(vm => vm.DateTimeInteraction);
            
            BindingSet.Bind(this).For(v => v.SelectPhotoInteraction).To(vm => vm.SelectPhotoInteraction);

            var applyBindings = SetupModelBindings();

            if (applyBindings)
                BindingSet.Apply();
        }

        public IMvxInteraction<DateTimeAction> DateTimeInteraction
        {
            get
            {
                return _dateTimeInteraction?.Interaction;
            }

            set
            {
                _dateTimeInteraction = new MvxInteractionHelper<DateTimeAction>(value, HandleDateTimeRequested);
            }
        }

        private void HandleDateTimeRequested(DateTimeAction action)
        {
            ActivityBase.ShowDateOrTimePicker(action);
        }
        
        public IMvxInteraction<PromptAction> PromptInteraction
        {
            get
            {
                return _promptInteraction?.Interaction;
            }

            set
            {
                _promptInteraction = new MvxInteractionHelper<PromptAction>(value, HandlePromptRequested);
            }
        }

        public IMvxInteraction<ActionSheetAction> ActionSheetInteraction
        {
            get
            {
                return _actionSheetInteraction?.Interaction;
            }

            set
            {
                _actionSheetInteraction = new MvxInteractionHelper<ActionSheetAction>(value, ShowActionSheet);
            }
        }

        protected void HandlePromptRequested(PromptAction action)
        {
            ActivityBase.ShowPrompt(action);
        }

        private void HandleAcknowledgeRequested(AcknowledgeAction action)
        {
            ActivityBase.ShowMessage(action.Title, action.Message, action.Callback);
        }

        /// <summary>
        /// Styles the button found by resourceId with the FontAwesome typeface. Null colours fall
        /// back to the view model's OldPalette, and a null iconStr keeps the button's current text.
        /// Colours go through Color.ParseColor, so a string such as "#FF0000" works while an
        /// unparseable one throws.
        /// </summary>
        protected void SetIcon(string iconStr, int resourceId, View view, string foregroundColor = null, string backgroundColor = null)
        {
            backgroundColor = backgroundColor ?? ViewModel.OldPalette.BackgroundColor;
            foregroundColor = foregroundColor ?? ViewModel.OldPalette.ButtonForeground;
            
            var button = (Button)view.FindViewById(resourceId);
            if (iconStr != null)
            {
                button.Text = iconStr;
            }
            button.Typeface = FontAwesome;
            button.SetTextColor(Color.ParseColor(foregroundColor));
            // SrcAtop tints only the pixels the background already draws, so the button keeps its
            // shape.
            button.Background.SetColorFilter(Color.ParseColor(backgroundColor), PorterDuff.Mode.SrcAtop);
        }

        public override void OnDestroyView()
        {
            // Each helper's interaction is set to null before the bindings are cleared. The null
            // checks skip helpers that were never set or are already detached.
            if (_acknowledgeInteraction?.Interaction != null)
                _acknowledgeInteraction.Interaction = null;

            if (_actionSheetInteraction?.Interaction != null)
                _actionSheetInteraction.Interaction = null;

            if (_confirmInteraction?.Interaction != null)
                _confirmInteraction.Interaction = null;

            if (_dateTimeInteraction?.Interaction != null)
                _dateTimeInteraction.Interaction = null;
            
            if (_promptInteraction?.Interaction != null)
                _promptInteraction.Interaction = null;
            
            if (_textInputInteraction?.Interaction != null)
                _textInputInteraction.Interaction = null;
            
            if (_selectPhotoInteraction?.Interaction != null)
                _selectPhotoInteraction.Interaction = null;
            
            this.ClearAllBindings ();

            base.OnDestroyView();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The timer handler is wired once per fragment instance here, not once per view, and
            // is removed and disposed in OnDestroy.
            SetUpTimer();
        }

        public override void OnDestroy()
        {
            // Removing the handler and disposing the timer mirror SetUpTimer. The view-model
            // handlers removed next are exactly the ones added in OnViewModelSet.
            _toastTimer.Elapsed -= CloseToastAutomatically;
            _toastTimer.Dispose();
            
            if(ViewModel != null)
            {
                ViewModel.OpenWebUrl -= OnShowUrl;
                ViewModel.ShowProgressView -= ViewModel_ShowProgressView;
                ViewModel.HideProgressView -= ViewModel_HideProgressView;
                ViewModel.ShowMessage -= ViewModel_ShowMessage;
                ViewModel.ShowToast -= OnShowColoredToast;
            }

            base.OnDestroy();
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // Each event subscribed here has a matching removal in OnDestroy. Changing one list
            // without the other leaves a handler attached to the view model.
            if (ViewModel != null)
            {
                ViewModel.OpenWebUrl += OnShowUrl;
                ViewModel.ShowProgressView += ViewModel_ShowProgressView;
                ViewModel.HideProgressView += ViewModel_HideProgressView;
                ViewModel.ShowMessage += ViewModel_ShowMessage;
                ViewModel.ShowToast += OnShowColoredToast;
            }
        }
        
        /// <summary>
        /// Plain message events pass no callback, unlike acknowledge interactions, which forward
        /// action.Callback.
        /// </summary>
        private void ViewModel_ShowMessage(object sender, ViewModelBase.MessageEventArgs e)
        {
            ActivityBase.ShowMessage(e.Title, e.Message, null);
        }

        private void ViewModel_HideProgressView(object sender, EventArgs e)
        {
            ActivityBase.HideProgressView();
        }

        private void ViewModel_ShowProgressView(object sender, ViewModelBase.ProgressViewEventArgs e)
        {
            ActivityBase.ShowProgressView(e.Title, e.Message);
        }
        
        /// <summary>
        /// Hands the URL to whichever activity handles ACTION_VIEW for it. StartActivity throws
        /// ActivityNotFoundException if no installed app can open the URI.
        /// </summary>
        public void OnShowUrl(object sender, ViewModelBase.UrlEventArgs args)
        {
            // Create the URI from the URL passed into it
            Android.Net.Uri uri = Android.Net.Uri.Parse(args.Url);
            
            // create an action to view the url
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        /// <summary>
        /// Returns early when the fragment has no Context, as when it is detached. Picking an item
        /// dismisses the sheet without calling OnCancelled; only a cancel, such as pressing back or
        /// tapping outside, invokes it.
        /// </summary>
        private void ShowActionSheet(ActionSheetAction action)
        {
            if (Context == null) return;

            ActionSheet view = new ActionSheet(Context, action);
            BottomSheetDialog bottomSheet = new BottomSheetDialog(Activity);
            bottomSheet.SetContentView(view);
            
            view.ItemSelected += (sender, e) => bottomSheet.Dismiss();
            bottomSheet.CancelEvent += (sender, e) =>
            {
                action.OnCancelled?.Invoke();
            };
            
            bottomSheet.Show();
        }
        
        private void OnShowColoredToast(object o, ViewModelBase.ToastEventArgs e)
        {
            // Drops the request while a toast is still showing. For example, a toast shown at 0 s
            // starts the 3 s timer, a request at 1 s is ignored, and the first request after the
            // timer fires at 3 s is shown.
            if (_toastTimer.Enabled) return;
            // All view work is posted to the UI thread, because Android views may only be touched
            // there.
            Activity.RunOnUiThread(() =>
            {
                LayoutInflater inflater = Activity.LayoutInflater;
                View view = inflater.Inflate(Resource.Layout.custom_toast, Activity.FindViewById<RelativeLayout>(Resource.Id.custom_toast_container));
                
                // You can parse the color, or hard code in a bunch of switch cases for the associated colors
                // The Toast class does not provide those colors, so you have to style it
                try {
                    // An invalid or null colour string falls back to black for the background and
                    // to white for the icon and text below.
                    view.SetBackgroundColor(Color.ParseColor(e.BackgroundColor));
                }
                catch
                {
                    view.SetBackgroundColor(Color.Black);
                };

                // Toast icons
                FATextView iconView = view.FindViewById<FATextView>(Resource.Id.custom_toast_icon);
                iconView.Text = e.ToastIcon;
                try
                {
                    iconView.SetTextColor(Color.ParseColor(e.TextColor));
                }
                catch
                {
                    iconView.SetTextColor(Color.White);
                }
                // Only the exact string held in _connectedIconFont switches to the Brands font,
                // which is loaded from assets on each such toast. Any other IconFont leaves the
                // icon view's typeface unchanged.
                if (e.IconFont == _connectedIconFont)
                {
                    iconView.Typeface = Typeface.CreateFromAsset(this.Host.Assets, "FontAwesome5-Brands.otf");
                }

                // Toast text
                TextView textView = view.FindViewById<TextView>(Resource.Id.custom_toast_text);
                textView.Text = e.Message;
                // Setting the color of the text
                try {
                    textView.SetTextColor(Color.ParseColor(e.TextColor));
                } catch {
                    textView.SetTextColor(Color.White);
                }

                // A new Toast is built for each accepted request, and it replaces the reference
                // the timer callback cancels.
                _toast = new Toast(Activity);
                // This is setting the size of the actual Toast object on the screen
                _toast.SetGravity(GravityFlags.FillHorizontal | GravityFlags.Top, 0, 0);
                _toast.Duration = ToastLength.Long;

                // This is setting the custom look we created in Toast
                _toast.View = view;

                // Actually showing the toast
                _toast.Show();
                // Starting the timer arms the guard at the top of this method and schedules
                // CloseToastAutomatically after the interval.
                _toastTimer.Start();
            });
        }

        /// <summary>
        /// The interval is 3000 ms. The timer's default AutoReset would repeat, but the handler
        /// disables the timer on its first fire, so each Start yields one callback.
        /// </summary>
        private void SetUpTimer()
        {
            _toastTimer.Elapsed += CloseToastAutomatically;
            // Make the interval the length of a standard Toast
            _toastTimer.Interval = TimeSpan.FromSeconds(3).TotalMilliseconds;
        }

        /// <summary>
        /// Disabling the timer first lets the next toast request through, and then the toast shown
        /// last is cancelled.
        /// </summary>
        private void CloseToastAutomatically(object sender, EventArgs args)
        {
            _toastTimer.Enabled = false;
            _toast.Cancel();
        }

        /// <summary>
        /// Results reach the Permissions plugin before the base handler sees them.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Because T is constrained to ViewModelBase, the cast only guards against a null
        /// ViewModel. Otherwise the view model's CloseCommand runs if it has one.
        /// </summary>
        public virtual void OnSoftBackPressed()
        {
            ViewModelBase viewModelBase = ViewModel as ViewModelBase;
            if (viewModelBase == null) return;
            viewModelBase.CloseCommand?.Execute();
        }
    }
}
