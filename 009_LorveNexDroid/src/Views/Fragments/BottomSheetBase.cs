/*
 * Base class for MvvmCross bottom sheet dialog fragments. It stretches the sheet to full screen
 * height and installs a LockPeekBottomSheetBehavior whose peek height comes from the screen height
 * or from a subclass's BottomElement. It binds the view model's interaction requests to handlers
 * that mostly forward to the hosting activity through IActivityBase. While resumed, it listens to
 * view model events for URLs, progress, messages and colored toasts. Toasts are throttled by a
 * timer: while it runs, new toast requests are dropped, and when it elapses after three seconds it
 * stops and cancels the current toast.
 */
using System;
using System.Drawing;
using System.Timers;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Fragment.App;
using LorveNex.Droid.Behaviors;
using Google.Android.Material.BottomSheet;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.Material;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels;
using PelraRio.Common.Models.Interaction;
using Color = Android.Graphics.Color;
using LorveNex.Droid.Views.Subviews;

namespace LorveNex.Droid.Views.Fragments
{
/// <summary>
/// Provides basic bottom sheet fragment functionality.
/// Diese wird für alle benutzt die von "unten" kommen
/// </summary>
/// <typeparam name="T">ViewModelType</typeparam>
public class BottomSheetBase<T> : MvxBottomSheetDialogFragment<T>
where T : ViewModelBase
{
/// <summary>
/// Also serves as the "toast showing" flag: it is Enabled from the moment a toast is shown until
/// CloseToastAutomatically disables it.
/// </summary>
private Timer _toastTimer = new Timer();
/// <summary>
/// Compared with ToastEventArgs.IconFont; on a match the toast icon switches to the brands font
/// asset.
/// </summary>
private string _connectedIconFont = "FontAwesome5BrandsRegular";
/// <summary>
/// Holds the most recently shown toast so the timer handler can cancel it.
/// </summary>
private Toast _toast;

/// <summary>
/// Each helper pairs a bound interaction with its handler and is replaced whenever the matching
/// property setter below runs.
/// </summary>
private MvxInteractionHelper<PromptAction> _promptInteraction;
private MvxInteractionHelper<AcknowledgeAction> _acknowledgeInteraction;
private MvxInteractionHelper<ConfirmAction> _confirmInteraction;
private MvxInteractionHelper<TextInputAction> _textInputInteraction;
private MvxInteractionHelper<ActionSheetAction> _actionSheetInteraction;
private MvxInteractionHelper<SelectPhotoAction> _selectPhotoInteraction;

/// <summary>
/// Loaded in OnCreateView, so it is null before the view is created.
/// </summary>
public Typeface FontAwesome { get; private set; }

/// <summary>
/// Explicit cast on every access; it throws InvalidCastException if the hosting activity does not
/// implement IActivityBase.
/// </summary>
protected IActivityBase ActivityBase => (IActivityBase)Activity;

/// <summary>
/// Created in OnViewCreated; subclasses add their own bindings to it inside SetupModelBindings.
/// </summary>
protected MvxFluentBindingDescriptionSet<BottomSheetBase<T>, T> BindingSet;

/// <summary>
/// Subclasses return the view whose bottom edge decides the peek height; null keeps the 80%
/// default.
/// </summary>
protected virtual View BottomElement => null;
/// <summary>
/// Returning false skips BindingSet.Apply in OnViewCreated, so an overriding subclass then has to
/// apply the set itself.
/// </summary>
protected virtual bool SetupModelBindings() => true;

public override void OnStart()
{
   base.OnStart();

   if (Dialog != null)
   {
       // find the root view of the dialog
       var bottomSheet = Dialog.FindViewById(Resource.Id.design_bottom_sheet);

       // Without the design_bottom_sheet container nothing is resized and the custom behavior is
       // never installed.
       if (bottomSheet == null)
           return;

       // make the bottom sheet the height of the screen, which it doesn't do by default
       bottomSheet.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;

       // change settings of parent to consider our custom behavior and handle number of pixels shown at first
       View?.Post(() =>
       {
           // get screen height
           var metrics = Activity?.WindowManager?.DefaultDisplay;

           // Posted to run after layout, so BottomElement.Bottom has a measured value; without a
           // display there is no height to work from.
           if (metrics == null)
               return;

           // HeightPixels of the filled DisplayMetrics is the screen height used for both defaults
           // below.
           var displayMetrics = new DisplayMetrics();
           Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
           int screenHeight = displayMetrics.HeightPixels;

           var behavior = new LockPeekBottomSheetBehavior();

           // get the parent of the bottomsheet, which is what the dialog fragment wraps everything in
           var v = (View)View.Parent;

           if (v == null)
               return;

           // default behaviors
           var paddingBottom = (int) (screenHeight * 0.19999999f);
           // Defaults split the screen: peek is 80% and bottom padding about 20%, both truncated
           // to int; on a 2000 px screen the peek is 1600.
           var peekHeight = (int) (screenHeight * 0.8f);


           // since the layout may change depending on the number of files, we calculate the padding based on the bottom element position + height, which
           // is passed into this method. Only in a few cases is this used
           if (BottomElement != null)
           {
               // Peek ends 60 px below the element's bottom edge and padding takes the rest; e.g.
               // Bottom 900 on a 2000 px screen gives peek 960 and padding 1040.
               peekHeight = BottomElement.Bottom + 60;
               paddingBottom = screenHeight - peekHeight;
           }

           // Padding goes on the parent wrapper, not on the sheet content.
           v.SetPadding(0, 0, 0, paddingBottom);

           // change the default behavior of the fragment
           var p = (CoordinatorLayout.LayoutParams)v.LayoutParameters;
           // The cast requires the parent to sit in a CoordinatorLayout; the behavior replaces
           // whatever behavior was there.
           p.Behavior = behavior;

           // Peek height is set after the behavior is attached to the layout params.
           behavior.PeekHeight = peekHeight;
       });
   }

}

public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
{
   // Host is cast to an Activity to reach its assets; the solid icon font is reloaded each time
   // the view is created.
   FontAwesome = Typeface.CreateFromAsset(((Android.App.Activity)Host).Assets, "FontAwesome5-Solid.otf");

   return base.OnCreateView(inflater, container, savedInstanceState);
}

public override void OnViewCreated(View view, Bundle savedInstanceState)
{
   base.OnViewCreated(view, savedInstanceState);

   // Binds each interaction property of this fragment to the like-named view model property;
   // binding calls the setters below, which create the helpers.
   BindingSet = this.CreateBindingSet<BottomSheetBase<T>, T>();
   BindingSet.Bind(this).For(v => v.PromptInteraction).To(vm => vm.PromptInteraction);
   BindingSet.Bind(this).For(v => v.AcknowledgeInteraction).To(vm => vm.AcknowledgeInteraction);
   BindingSet.Bind(this).For(v => v.ConfirmInteraction).To(vm => vm.ConfirmInteraction);
   BindingSet.Bind(this).For(v => v.TextInputInteraction).To(vm => vm.TextInputInteraction);
   BindingSet.Bind(this).For(v => v.DateTimeInteraction).To(vm => vm.DateTimeInteraction);
   BindingSet.Bind(this).For(v => v.ActionSheetInteraction).To(vm => vm.ActionSheetInteraction);
   BindingSet.Bind(this).For(v => v.SelectPhotoInteraction).To(vm => vm.SelectPhotoInteraction);

   // Subclasses add their bindings here, before Apply runs on the shared set.
   var baseBindings = SetupModelBindings();

   if (baseBindings)
   {
       BindingSet.Apply();
   }
}

public override void OnDestroyView()
{
   // Bindings are cleared before the base tears the view down, so no binding still points at the
   // destroyed view.
   this.ClearAllBindings();
   base.OnDestroyView();
}

public override void OnCreate(Bundle savedInstanceState)
{
   base.OnCreate(savedInstanceState);

   // Handler and interval are attached once per creation; OnDestroy detaches the handler and
   // disposes the timer.
   SetUpTimer();
}

public override void OnDestroy()
{
   // Detach before Dispose so a pending Elapsed cannot reach a destroyed fragment.
   _toastTimer.Elapsed -= CloseToastAutomatically;
   _toastTimer.Dispose(); 

   base.OnDestroy();
}

public override void OnResume()
{
   base.OnResume();

   if (ViewModel != null)
   {
       // Handlers are attached only while resumed; OnPause removes the same five, so repeated
       // resumes never add a second handler per event.
       ViewModel.OpenWebUrl += OnShowUrl;
       ViewModel.ShowProgressView += ViewModel_ShowProgressView;
       ViewModel.HideProgressView += ViewModel_HideProgressView;
       ViewModel.ShowMessage += ViewModel_ShowMessage;

       ViewModel.ShowToast += OnShowColoredToast;
   }
}

public override void OnPause()
{
   if (ViewModel != null)
   {
       ViewModel.OpenWebUrl -= OnShowUrl;
       ViewModel.ShowProgressView -= ViewModel_ShowProgressView;
       ViewModel.HideProgressView -= ViewModel_HideProgressView;
       ViewModel.ShowMessage -= ViewModel_ShowMessage;
       ViewModel.ShowToast -= OnShowColoredToast;
   }

   base.OnPause();
}

#region Interactions

public IMvxInteraction<PromptAction> PromptInteraction
{
   // Returns null until binding has set the property.
   get => _promptInteraction?.Interaction;
   // Every set wraps the new interaction in a fresh helper that routes its requests to the
   // handler.
   set => _promptInteraction = new MvxInteractionHelper<PromptAction>(value, HandlePromptRequested);
}

private void HandlePromptRequested(PromptAction action)
{
   this.ActivityBase.ShowPrompt(action);
}

public IMvxInteraction<AcknowledgeAction> AcknowledgeInteraction
{
   get => _acknowledgeInteraction?.Interaction;
   set => _acknowledgeInteraction = new MvxInteractionHelper<AcknowledgeAction>(value, HandleAcknowledgeRequested);
}

private void HandleAcknowledgeRequested(AcknowledgeAction action)
{
   // Title, message and callback are passed to the activity's message dialog.
   this.ActivityBase.ShowMessage(action.Title, action.Message, action.Callback);
}

public IMvxInteraction<ConfirmAction> ConfirmInteraction
{
   get => _confirmInteraction?.Interaction;
   set => _confirmInteraction = new MvxInteractionHelper<ConfirmAction>(value, HandleConfirmRequested);
}

private void HandleConfirmRequested(ConfirmAction action)
{
   this.ActivityBase.ShowConfirm(action);
}

public IMvxInteraction<TextInputAction> TextInputInteraction
{
   get => _textInputInteraction?.Interaction;
   set => _textInputInteraction = new MvxInteractionHelper<TextInputAction>(value, HandleTextInputRequested);
}

private void HandleTextInputRequested(TextInputAction action)
{
   this.ActivityBase.ShowTextInput(action);
}

public IMvxInteraction<DateTimeAction> DateTimeInteraction
{
   get => _dateTimeInteraction?.Interaction;
   set => _dateTimeInteraction = new MvxInteractionHelper<DateTimeAction>(value, HandleDateTimeRequested);
}

/// <summary>
/// Backing helper for DateTimeInteraction, set the same way as the other helpers.
/// </summary>
MvxInteractionHelper<DateTimeAction> _dateTimeInteraction;
private void HandleDateTimeRequested(DateTimeAction action)
{
   this.ActivityBase.ShowDateOrTimePicker(action);
}

public IMvxInteraction<ActionSheetAction> ActionSheetInteraction
   {
       get => _actionSheetInteraction?.Interaction;
       // Action sheets are built here in the fragment rather than forwarded to the activity.
       set => _actionSheetInteraction = new MvxInteractionHelper<ActionSheetAction>(value, ShowActionSheet);
   }    

public IMvxInteraction<SelectPhotoAction> SelectPhotoInteraction
{
   get => _selectPhotoInteraction?.Interaction;
   set => _selectPhotoInteraction = new MvxInteractionHelper<SelectPhotoAction>(value, SelectPhoto);
}

public void SelectPhoto(SelectPhotoAction action)
{
   this.ActivityBase.SelectPhoto(action);
}
/// <summary>
/// Returns Action sheet
/// </summary>
/// <param name="action">ActionSheetAction</param>
private void ShowActionSheet(ActionSheetAction action)
{
   // Create an instance of the dialog fragment and show it
   if (Context == null)
           return;

   // The ActionSheet view is hosted in a new BottomSheetDialog, and selecting any item dismisses
   // that dialog.
   var actionSheet = new ActionSheet(Context, action);
   var bottomSheet = new BottomSheetDialog(Activity);
   bottomSheet.SetContentView(actionSheet);

   actionSheet.ItemSelected += (sender, e) => bottomSheet.Dismiss();

   bottomSheet.Show();
}

#endregion

void ViewModel_ShowMessage(object sender, ViewModelBase.MessageEventArgs e)
{
// Unlike acknowledge requests, no callback is passed here.
this.ActivityBase.ShowMessage(e.Title, e.Message, null);
}

void ViewModel_HideProgressView(object sender, EventArgs e)
{
   this.ActivityBase.HideProgressView();
}

void ViewModel_ShowProgressView(object sender, ViewModelBase.ProgressViewEventArgs e)
{
   this.ActivityBase.ShowProgressView(e.Title, e.Message);
}

public void OnShowUrl(object sender, ViewModelBase.UrlEventArgs args)
{
   // The URL string is parsed as-is and opened with an ACTION_VIEW intent in whatever app handles
   // it.
   var uri = Android.Net.Uri.Parse(args.Url);
   var intent = new Intent(Intent.ActionView, uri);
   StartActivity(intent);
}

private void OnShowColoredToast(object o, ViewModelBase.ToastEventArgs e)
{
   // A toast is already on screen, so this request is dropped rather than queued.
   if (_toastTimer.Enabled)
           return;

// View building and the toast happen on the UI thread, whichever thread raised the event.
Activity.RunOnUiThread(() => {
   LayoutInflater inflater = Activity.LayoutInflater;
   View layout = inflater.Inflate(LorveNex.Droid.Resource.Layout.toast_custom, Activity.FindViewById<LinearLayout>(LorveNex.Droid.Resource.Id.toast_custom));
   // Colors arrive as strings for Color.ParseColor, such as "#RRGGBB".
   layout.SetBackgroundColor(Android.Graphics.Color.ParseColor(e.BackgroundColor));

   FATextView iconText = layout.FindViewById<FATextView>(LorveNex.Droid.Resource.Id.toast_icon);

   iconText.Text = e.ToastIcon;
   iconText.SetTextColor(Android.Graphics.Color.ParseColor(e.TextColor));

   // Only the brands font name changes the typeface; any other value keeps the layout's default
   // for FATextView.
   if (e.IconFont == _connectedIconFont)
   {
       iconText.Typeface = Typeface.CreateFromAsset(((Android.App.Activity)Host).Assets, "FontAwesome5-Brands.otf");
   }

   TextView toastText = layout.FindViewById<TextView>(LorveNex.Droid.Resource.Id.toast_text);
   toastText.Text = e.Message;
   toastText.SetTextColor(Android.Graphics.Color.ParseColor(e.TextColor));

   _toast = new Toast(Activity);
   // Full width at the top of the screen, with no offset.
   _toast.SetGravity(GravityFlags.FillHorizontal | GravityFlags.Top, 0 , 0);
   _toast.Duration = ToastLength.Long;
   _toast.View = layout;

   _toast.Show();
   // Starting the timer both marks a toast as showing and schedules its cancel after the interval.
   _toastTimer.Start();
});


   }

private void SetUpTimer()
{
_toastTimer.Elapsed += CloseToastAutomatically;
   // A three-second interval, so the custom toast is cancelled before Long duration would end it.
   _toastTimer.Interval = TimeSpan.FromSeconds(3).TotalMilliseconds;
}

private void CloseToastAutomatically(object sender, EventArgs args)
{
// Disabling stops the repeating timer after one tick and reopens the gate for the next toast.
_toastTimer.Enabled = false;
   _toast.Cancel();
}

public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
{
   // Permission results are forwarded to Plugin.Permissions so its pending requests can complete.
   Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
}

public override void OnCancel(IDialogInterface dialog)
{
// Cancelling the dialog, for example with back or an outside tap, runs the view model's close
// command instead of the base handling.
ViewModel.CloseCommand.Execute();
}
}
}
