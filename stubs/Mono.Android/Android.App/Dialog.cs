// Stand-in for Android.App.Dialog (Mono.Android): a window over the screen. There is no screen here: the
// dialogs on show are kept, oldest first, for the host that is the screen (Showing, ShowingChanged); a
// dialog keeps its content view and cancelable flag, and raises its dismiss/cancel events when the code
// or the user (the back key) dismisses or cancels it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [Register ("android/app/Dialog", DoNotGenerateAcw = true)]
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        static readonly List<Dialog> showing = new List<Dialog> ();

        public Dialog (Context context)
        {
            Context = context;
        }

        public Dialog (Context context, int themeResId)
            : this (context)
        {
        }

        /// <summary>The dialogs on show (shown, neither hidden nor dismissed), oldest first.</summary>
        public static IReadOnlyList<Dialog> Showing
        {
            get {
                lock (showing)
                    return showing.ToArray ();
            }
        }

        /// <summary>Raised when a dialog shows, hides or is dismissed (for the host, which shows what is on screen).</summary>
        public static event EventHandler ShowingChanged;

        public Context Context { get; }

        bool shown;

        public bool IsShowing { get; private set; }

        public virtual Window Window { get; } = new Window ();

        /// <summary>What the dialog shows (for the host, which reads it as the screen).</summary>
        public View ContentView { get; private set; }

        internal bool Cancelable { get; private set; } = true;

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public virtual void SetContentView (View view)
        {
            ContentView = view;
        }

        public View FindViewById (int id) => ContentView?.FindViewById (id);

        public virtual void SetCancelable (bool flag)
        {
            Cancelable = flag;
        }

        public virtual void SetCanceledOnTouchOutside (bool cancel)
        {
        }

        public virtual void Show ()
        {
            shown = true;
            SetShowing (true);
        }

        public virtual void Hide ()
        {
            SetShowing (false);
        }

        public virtual void Dismiss ()
        {
            if (!shown)
                return;
            shown = false;
            SetShowing (false);
            DismissEvent?.Invoke (this, EventArgs.Empty);
        }

        public virtual void Cancel ()
        {
            CancelEvent?.Invoke (this, EventArgs.Empty);
            Dismiss ();
        }

        /// <summary>The user's back key: a cancelable dialog is cancelled, another stays.</summary>
        public virtual void OnBackPressed ()
        {
            if (Cancelable)
                Cancel ();
        }

        void SetShowing (bool show)
        {
            lock (showing) {
                if (IsShowing == show)
                    return;
                IsShowing = show;
                if (show)
                    showing.Add (this);
                else
                    showing.Remove (this);
            }
            ShowingChanged?.Invoke (this, EventArgs.Empty);
        }
    }
}

namespace Android.App
{
    public enum DialogFragmentStyle
    {
        Normal = 0,
    }
}
