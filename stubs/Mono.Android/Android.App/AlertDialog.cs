// Stand-in for Android.App.AlertDialog and its Builder (Mono.Android), with ProgressDialog and the date
// and time picker dialogs: dialogs with a title, a message and up to three buttons. They keep what the
// code sets; no screen shows them and no one taps their buttons here (the handlers are kept with their
// buttons, and a picker keeps its callback).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [Register ("android/app/AlertDialog", DoNotGenerateAcw = true)]
    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)> ();

        protected AlertDialog (Context context)
            : base (context)
        {
        }

        protected AlertDialog (Context context, int themeResId)
            : base (context, themeResId)
        {
        }

        internal string Title { get; private set; }

        internal string Message { get; private set; }

        internal View View { get; private set; }

        public void SetTitle (string title) => Title = title;

        public void SetMessage (string message) => Message = message;

        internal void SetView (View view) => View = view;

        internal void SetButton (DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);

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
            DateSet = callBack;
        }

        internal EventHandler<DateSetEventArgs> DateSet { get; }

        public class DateSetEventArgs : EventArgs
        {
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
            TimeSet = callBack;
        }

        internal EventHandler<TimeSetEventArgs> TimeSet { get; }

        public class TimeSetEventArgs : EventArgs
        {
            public int HourOfDay { get; }

            public int Minute { get; }
        }
    }
}
