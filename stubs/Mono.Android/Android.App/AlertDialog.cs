// Stand-in for Android.App.AlertDialog and its Builder (Mono.Android), with ProgressDialog and the date
// and time picker dialogs: dialogs with a title, a message, a view and up to three buttons. They keep what
// the code sets for the host that is the screen; a tap on a button (its view, GetButton) runs the button's
// handler, then dismisses the dialog, as Android does. A picker dialog's view is its picker, and its OK
// button hands the picker's date or time to the callback.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [Register ("android/app/AlertDialog", DoNotGenerateAcw = true)]
    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button> ();

        protected AlertDialog (Context context)
            : base (context)
        {
        }

        protected AlertDialog (Context context, int themeResId)
            : base (context, themeResId)
        {
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        /// <summary>The view the code set (an input field, a picker).</summary>
        public View View { get; private set; }

        public void SetTitle (string title) => Title = title;

        public void SetMessage (string message) => Message = message;

        internal void SetView (View view) => View = view;

        internal void SetButton (DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button (Context) { Text = text };
            button.Click += (s, e) => {
                handler?.Invoke (this, new DialogClickEventArgs ());
                Dismiss ();
            };
            // The button exists from this call, so GetButton finds it before the dialog is shown;
            // on Android GetButton gives null until the dialog is created.
            buttons[whichButton] = button;
        }

        /// <summary>The button (Positive -1, Negative -2, Neutral -3), or null when the dialog has none.</summary>
        public Button GetButton (int whichButton) => buttons.TryGetValue ((DialogButtonType) whichButton, out var button) ? button : null;

        public void SetButton (string text, EventHandler<DialogClickEventArgs> handler) => SetButton (DialogButtonType.Positive, text, handler);

        public void SetButton2 (string text, EventHandler<DialogClickEventArgs> handler) => SetButton (DialogButtonType.Negative, text, handler);

        public void SetButton3 (string text, EventHandler<DialogClickEventArgs> handler) => SetButton (DialogButtonType.Neutral, text, handler);

        [Register ("android/app/AlertDialog$Builder", DoNotGenerateAcw = true)]
        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly int themeResId;
            readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>> ();
            bool cancelable = true;
            IDialogInterfaceOnCancelListener cancelListener;

            public Builder (Context context, int themeResId)
            {
                this.context = context;
                this.themeResId = themeResId;
            }

            public Builder SetTitle (string title) { steps.Add (d => d.SetTitle (title)); return this; }

            public Builder SetMessage (string message) { steps.Add (d => d.SetMessage (message)); return this; }

            public Builder SetView (View view) { steps.Add (d => d.SetView (view)); return this; }

            public Builder SetCancelable (bool cancelable) { this.cancelable = cancelable; return this; }

            public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { steps.Add (d => d.SetButton (DialogButtonType.Positive, text, handler)); return this; }

            public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { steps.Add (d => d.SetButton (DialogButtonType.Negative, text, handler)); return this; }

            public Builder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler) { steps.Add (d => d.SetButton (DialogButtonType.Neutral, text, handler)); return this; }

            public Builder SetOnCancelListener (IDialogInterfaceOnCancelListener onCancelListener) { cancelListener = onCancelListener; return this; }

            public AlertDialog Create ()
            {
                var dialog = new AlertDialog (context, themeResId);
                foreach (var step in steps)
                    step (dialog);
                dialog.SetCancelable (cancelable);
                if (cancelListener != null)
                    dialog.CancelEvent += (s, e) => cancelListener.OnCancel (dialog);
                return dialog;
            }

            public AlertDialog Show ()
            {
                var dialog = Create ();
                dialog.Show ();
                return dialog;
            }
        }
    }

    [Register ("android/app/ProgressDialog", DoNotGenerateAcw = true)]
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog (Context context, int theme)
            : base (context, theme)
        {
        }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// Empty body: the drawable is ignored, whereas Android's ProgressDialog shows it as the
        /// spinning indicator.
        /// </summary>
        public void SetIndeterminateDrawable (Android.Graphics.Drawables.Drawable d)
        {
        }
    }

    [Register ("android/app/DatePickerDialog", DoNotGenerateAcw = true)]
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog (Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : base (context)
        {
            var picker = new DatePicker (context);
            picker.UpdateDate (year, monthOfYear, dayOfMonth);
            SetView (picker);
            SetButton (DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke (this, new DateSetEventArgs (picker, picker.Year, picker.Month, picker.DayOfMonth)));
            SetButton (DialogButtonType.Negative, "Cancel", null);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs (DatePicker view, int year, int month, int dayOfMonth)
            {
                Year = year;
                Month = month;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int Month { get; }

            public int DayOfMonth { get; }
        }
    }

    [Register ("android/app/TimePickerDialog", DoNotGenerateAcw = true)]
    public class TimePickerDialog : AlertDialog
    {
        public TimePickerDialog (Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : base (context)
        {
            // is24HourView is ignored here; Android's dialog uses it to choose between a 24-hour
            // and an AM/PM clock.
            var picker = new TimePicker (context) { Hour = hourOfDay, Minute = minute };
            SetView (picker);
            SetButton (DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke (this, new TimeSetEventArgs (picker, picker.Hour, picker.Minute)));
            SetButton (DialogButtonType.Negative, "Cancel", null);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs (TimePicker view, int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }

            public int Minute { get; }
        }
    }
}
