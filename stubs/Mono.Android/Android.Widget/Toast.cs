// Stand-in for Android.Widget.Toast (Mono.Android): a short message over the screen. There is no screen
// here; the toast keeps its text, view, duration and gravity, and the toasts on show are kept for the host
// that is the screen (Showing, ShowingChanged). As on Android, a shown toast goes after its duration
// (2 s short, 3.5 s long) unless the code cancels it first.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/Toast", DoNotGenerateAcw = true)]
    public class Toast : Java.Lang.Object
    {
        static readonly List<Toast> showing = new List<Toast> ();

        public Toast (Context context)
        {
            Context = context;
        }

        /// <summary>The toasts on show, oldest first.</summary>
        public static IReadOnlyList<Toast> Showing
        {
            get {
                lock (showing)
                    return showing.ToArray ();
            }
        }

        /// <summary>Raised when a toast shows or goes (for the host, which shows what is on screen).</summary>
        public static event EventHandler ShowingChanged;

        internal Context Context { get; }

        /// <summary>The text of a toast made with one (a toast with a view of its own shows that view).</summary>
        public string Text { get; private set; }

        internal GravityFlags Gravity { get; private set; }

        int shows;

        public virtual View View { get; set; }

        public virtual ToastLength Duration { get; set; }

        public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (context) { Text = text, Duration = duration };

        public virtual void SetText (string s) => Text = s;

        public virtual void SetGravity (GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        public virtual void Show ()
        {
            int show;
            lock (showing) {
                show = ++shows;
                showing.Remove (this);
                showing.Add (this);
            }
            ShowingChanged?.Invoke (this, EventArgs.Empty);
            Task.Delay (Duration == ToastLength.Long ? 3500 : 2000).ContinueWith (t => {
                if (shows == show)
                    Cancel ();
            });
        }

        public virtual void Cancel ()
        {
            lock (showing)
                if (!showing.Remove (this))
                    return;
            ShowingChanged?.Invoke (this, EventArgs.Empty);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}
