// Stand-in for Android.App.Dialog (Mono.Android): a window over the screen. Nothing is shown on a
// screen here; the dialog keeps whether it is showing, its content view and its cancelable flag, and
// raises its dismiss/cancel events when the code dismisses or cancels it.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [Register ("android/app/Dialog", DoNotGenerateAcw = true)]
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog (Context context)
        {
            Context = context;
        }

        public Dialog (Context context, int themeResId)
            : this (context)
        {
        }

        internal Context Context { get; }

        public bool IsShowing { get; private set; }

        public virtual Window Window { get; } = new Window ();

        internal View ContentView { get; private set; }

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
            IsShowing = true;
        }

        public virtual void Hide ()
        {
        }

        public virtual void Dismiss ()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            DismissEvent?.Invoke (this, EventArgs.Empty);
        }

        public virtual void Cancel ()
        {
            CancelEvent?.Invoke (this, EventArgs.Empty);
            Dismiss ();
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
