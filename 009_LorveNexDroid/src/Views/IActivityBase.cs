/*
 * A contract that an activity implements to show progress, toasts and messages, to handle failed
 * server results, and to run prompt, confirm, text-input, date/time and photo requests passed as
 * action objects.
 */
using System;
using Android.Widget;
using PelraRio.OldModels;
using PelraRio.Common.Models.Interaction;

namespace LorveNex.Droid.Views
{
    public interface IActivityBase
    {
        void ShowProgressView(string title, string message);
        void HideProgressView();
        void HandleServerResultsFail(EnumServerResult serverResult);
        /// <summary>
        /// Gravity defaults to Bottom, so callers that omit it get a bottom-placed toast.
        /// </summary>
        void ShowToast(string msg, ToastLength duration, Android.Views.GravityFlags gravity = Android.Views.GravityFlags.Bottom);
        void ShowMessage(string title, string message, Action callback = null);

        void ShowPrompt(PromptAction action);
        void ShowConfirm(ConfirmAction action);
        void ShowTextInput(TextInputAction action);
        void ShowDateOrTimePicker(DateTimeAction action);
        void SelectPhoto(SelectPhotoAction action);
    }
}
