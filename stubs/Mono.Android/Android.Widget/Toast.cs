// Stand-in for Android.Widget.Toast (Mono.Android): a short message over the screen. There is no screen
// here; the toast keeps its text, view, duration and gravity and whether it is showing.
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/Toast", DoNotGenerateAcw = true)]
    public class Toast : Java.Lang.Object
    {
        public Toast (Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        internal string Text { get; private set; }

        internal GravityFlags Gravity { get; private set; }

        internal bool IsShowing { get; private set; }

        public virtual View View { get; set; }

        public virtual ToastLength Duration { get; set; }

        public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (context) { Text = text, Duration = duration };

        public virtual void SetText (string s) => Text = s;

        public virtual void SetGravity (GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        public virtual void Show () => IsShowing = true;

        public virtual void Cancel () => IsShowing = false;
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}
