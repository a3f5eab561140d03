/*
 * Wraps one Android activity and its view model to show spinners, toasts, alert dialogs, prompts
 * and yes/no confirmations, with each display call posted to the UI thread through RunOnUiThread.
 * Server failures come in through HandleServerResultsFail. It hides the spinner, picks a toast for
 * the result, and on bad credentials also runs the view model's logout command. The spinner, the
 * general toast and the prompt dialog are held per instance, so a new call replaces or reuses
 * them. The no-network and timeout toasts are static and shared by every instance. ShowConfirm
 * answers through the TaskCompletionSource carried by the ConfirmAction, giving true, false or
 * cancellation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using PelraRio;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels;
using PelraRio.OldModels;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using LorveNex.Droid.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Application = Android.App.Application;
using Task = System.Threading.Tasks.Task;

namespace LorveNex.Droid.Views
{
    /// <summary>
    /// Activity and ViewModel may be null; the null-conditional calls then turn each method into a
    /// no-op instead of throwing.
    /// </summary>
    public class ActivityHelper
    {
        /// <summary>
        /// Holds only the most recent spinner. A second ShowProgressView dismisses the previous
        /// spinner before replacing this reference.
        /// </summary>
        ProgressDialog _progressDialog;
        /// <summary>
        /// Static, so one toast of each kind is shared across all helpers; the helper whose
        /// activity first needs it supplies the context the toast is built with.
        /// </summary>
        private static Toast ServerTimeoutToast;
        private static Toast NoNetworkToast;

        public Activity Activity { get; }
        public ViewModelBase ViewModel { get; }

        public ActivityHelper(Android.App.Activity activity, ViewModelBase viewModel)
        {
            ViewModel = viewModel;
            Activity = activity;
        }

        public void ShowProgressView(string title, string message, GravityFlags gravityFlag)
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    _progressDialog?.Dismiss();
                    _progressDialog = new ProgressDialog(Activity, Resource.Style.LorveNexProgressDialogTheme);
                    _progressDialog.Indeterminate = true;
                    _progressDialog.SetIndeterminateDrawable(Activity.Resources.GetDrawable(Resource.Drawable.spinner));

                    // Neither an outside touch nor the back key closes the spinner, so only
                    // HideProgressView or a later ShowProgressView removes it.
                    _progressDialog.SetCanceledOnTouchOutside(false);
                    _progressDialog.SetCancelable(false);

                    // Clearing DimBehind leaves the screen under the spinner undimmed, while the
                    // gray window background still marks out the dialog itself.
                    _progressDialog.Window.ClearFlags(WindowManagerFlags.DimBehind);

                    _progressDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Gray));
                    // Gravity positions the dialog window on screen; the two-argument overload
                    // passes Center.
                    _progressDialog.Window.SetGravity(gravityFlag);

                    // Setting Dialog Title 
                    _progressDialog.SetTitle(title);

                    // Setting Dialog Message 
                    _progressDialog.SetMessage(message);

                    _progressDialog.Show();
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }

            });
        }

        public void ShowProgressView(string title, string message)
        {
            Activity?.RunOnUiThread(() =>
            {
                // This already runs on the UI thread, where the inner RunOnUiThread runs its
                // action at once instead of queueing it.
                ShowProgressView(title, message, GravityFlags.Center);
            });
        }

        public void HideProgressView()
        {
            Activity?.RunOnUiThread(() =>
            {
                // Nothing to hide before the first ShowProgressView has run.
                if (_progressDialog == null)
                    return;
                _progressDialog.Hide();
                _progressDialog.Dismiss();
            });
        }
        /// <summary>
        /// One toast per helper is reused, so a burst of ShowToast calls updates the text on screen
        /// instead of queueing separate toasts.
        /// </summary>
        private Toast _toast;
        public void ShowToast(string msg, ToastLength duration, Android.Views.GravityFlags gravity = GravityFlags.Bottom)
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    if (_toast == null)
                    {
                        _toast = Toast.MakeText(Activity, msg, duration);
                    }
                    else
                    {
                        _toast.SetText(msg);
                        _toast.Duration = duration;
                    }

                    // The y offset of 190 pixels moves the toast away from the gravity edge, e.g.
                    // 190 px above the bottom for the default Bottom.
                    _toast.SetGravity(gravity, 0, 190);
                    _toast.Show();
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }

        /// <summary>
        /// Maps a failed result to user feedback. InvalidLoginCredientials gives a toast plus
        /// logout, and TimedOut, NotFound and NoNetwork each get their own toast. Any other value
        /// goes to ErrorReporting with the enum name in the text.
        /// </summary>
        public void HandleServerResultsFail(EnumServerResult serverResult)
        {

            // The spinner is hidden both before and after the branch, so it goes whichever path
            // runs, including the report-only default.
            HideProgressView();

            if (serverResult == EnumServerResult.InvalidLoginCredientials)
            {
                ShowBadLogin();
                // Logout runs on the calling thread through the view model's command, while the
                // toast before it is only queued on the UI thread.
                ForceLogin();
            }
            else if (serverResult == EnumServerResult.TimedOut)
            {
                ShowTimeoutMessage();
            }
            else if (serverResult == EnumServerResult.NotFound)
            {
                ShowNotFound();
            }
            else if (serverResult == EnumServerResult.NoNetwork)
            {
                ShowNoNetworkMessage();
            }
            else
            {
                ErrorReporting.Instance.Report(-400001, "HandleServerResultsFail   unhandled case ServerResultsEnum is -->" + serverResult.ToString() + "<--- ");
            }

            HideProgressView();
        }

        public void ShowNoNetworkMessage()
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    // Built lazily on first use; later calls from any helper reuse the same static
                    // toast.
                    if (NoNetworkToast == null)
                        NoNetworkToast = Toast.MakeText(Activity, "No Network Available.  Please try again when you have Internet service.", ToastLength.Short);

                    try
                    {
                        // The IsShown guard keeps repeated network failures from restarting the
                        // same message; a null View gives null, which is not true, so the toast is
                        // shown.
                        if (NoNetworkToast.View?.IsShown != true)
                        {
                            NoNetworkToast.Show();
                        }
                    }
                    finally
                    {
                        // The finally block hides the spinner even if Show throws; the outer catch
                        // then logs that exception.
                        HideProgressView();
                    }

                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }

        public void ShowTimeoutMessage()
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    if (ServerTimeoutToast == null)
                    {
                        ServerTimeoutToast = Toast.MakeText(Activity, "Could not connect to server. Requires reliable network service.", ToastLength.Short);
                    }

                    try
                    {
                        if (ServerTimeoutToast.View?.IsShown != true)
                        {
                            ServerTimeoutToast.Show();
                        }
                    }
                    finally
                    {
                        HideProgressView();
                    }

                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }
        public void ForceLogin()
        {
            // Both null-conditionals make this a no-op when there is no view model or it exposes
            // no logout command.
            ViewModel?.LogoutCommand?.Execute();
        }

        public void ShowBadLogin()
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    HideProgressView();
                    Toast.MakeText(Activity, "You are not logged in.", ToastLength.Long).Show();
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }

        public void ShowNotFound()
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    HideProgressView();
                    Toast.MakeText(Activity, "Service Not Found", ToastLength.Long).Show();
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }



        public void ShowMessage(string title, string message, Action callback = null)
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    var builder = new AlertDialog.Builder(Activity, Resource.Style.LorveNexAlertDialogTheme);
                    // The dialog is created first and configured afterwards, so the OK handler can
                    // close over alert and dismiss it before the callback runs.
                    AlertDialog alert = builder.Create();
                    // Neither back nor an outside tap closes this dialog, so callback only runs
                    // from OK.
                    alert.SetCancelable(false);
                    alert.SetCanceledOnTouchOutside(false);
                    alert.SetTitle(title);
                    alert.SetMessage(message);
                    alert.SetButton("OK", (c, ev) =>
                    {
                        alert.Dismiss();
                        callback?.Invoke();
                    });
                    alert.Show();

                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }

        /// <summary>
        /// Non-null while a prompt is on screen; each button handler clears it, which lets the next
        /// ShowPrompt through.
        /// </summary>
        private AlertDialog PromptDialog;

        public void ShowPrompt(PromptAction action)
        {
            // Checked before posting to the UI thread, so while a prompt is showing, further
            // ShowPrompt calls are dropped rather than queued.
            if (PromptDialog == null)
            {
                Activity?.RunOnUiThread(() =>
                {
                    try
                    {
                        var dialog = new AlertDialog.Builder(Activity, Resource.Style.LorveNexAlertDialogTheme);

                        dialog.SetTitle(action.Title);
                        dialog.SetMessage(action.Message);
                        dialog.SetCancelable(false);
                        dialog.SetPositiveButton(action.PrimaryActionText, (c, ev) =>
                        {
                            // Dismissed and cleared before the callback, so a callback that opens
                            // another prompt finds the field null and its prompt is shown.
                            PromptDialog.Dismiss();
                            PromptDialog = null;
                            action.Callback?.Invoke(action.PrimaryActionText);
                        });

                        dialog.SetNegativeButton(action.SecondaryActionText, (c, ev) =>
                        {
                            PromptDialog.Dismiss();
                            PromptDialog = null;
                            action.Callback?.Invoke(action.SecondaryActionText);
                        });

                        // The third button is added only when its text is given; a blank label
                        // leaves a two-button prompt.
                        if (!string.IsNullOrWhiteSpace(action.TernaryActionText))
                        {
                            dialog.SetNeutralButton(action.TernaryActionText, (c, ev) =>
                            {
                                PromptDialog.Dismiss();
                                PromptDialog = null;
                                action.Callback?.Invoke(action.TernaryActionText);
                            });
                        }

                        if (PromptDialog?.IsShowing == true)
                        {
                            PromptDialog.Dismiss();
                        }
                        PromptDialog = dialog.Create();
                        PromptDialog.Show();
                    }
                    catch (Exception ex)
                    {
                        LoggingService.LogException(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Answers through action.TaskCompletionSource: Yes sets true and No sets false. A back-key
        /// cancel, allowed because the builder stays cancelable, cancels the task through
        /// CancelListener, so an awaiting caller gets a TaskCanceledException.
        /// </summary>
        public void ShowConfirm(ConfirmAction action)
        {
            Activity?.RunOnUiThread(() =>
            {
                try
                {
                    var builder = new AlertDialog.Builder(Activity, Resource.Style.LorveNexAlertDialogTheme);
                    builder.SetMessage(action.Message);
                    builder.SetTitle(action.Title);
                    // TrySetResult and TrySetCanceled ignore any later completion, so only the
                    // first answer counts.
                    builder.SetPositiveButton("Yes", (sndr, eArgs) => action.TaskCompletionSource.TrySetResult(true));
                    builder.SetNegativeButton("No", (sndr, eArgs) => action.TaskCompletionSource.TrySetResult(false));
                    builder.SetOnCancelListener(new CancelListener<bool>(action.TaskCompletionSource));
                    var alertDialog = builder.Create();
                    alertDialog.Show();
                }
                catch (Exception ex)
                {
                    LoggingService.LogException(ex);
                }
            });
        }

        /// <summary>
        /// Bridges Android's cancel callback to a TaskCompletionSource; deriving from
        /// Java.Lang.Object lets it be passed to the Java listener API.
        /// </summary>
        private class CancelListener<T> : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private readonly TaskCompletionSource<T> _tcs;

            public CancelListener(TaskCompletionSource<T> tcs)
            {
                _tcs = tcs;
            }

            public void OnCancel(IDialogInterface dialog)
            {
                _tcs.TrySetCanceled();
            }
        }
    }
}
