// Stand-in for Android.Views.MotionEvent (Mono.Android): a touch. No screen is touched here; an event
// holds the action and position it was made with.
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/MotionEvent", DoNotGenerateAcw = true)]
    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent (MotionEventActions action, float x, float y)
        {
            Action = action;
            x_ = x;
            y_ = y;
        }

        readonly float x_, y_;

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        public float GetX () => x_;

        public float GetY () => y_;

        public static MotionEvent Obtain (long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
            => new MotionEvent (action, x, y);
    }

    [System.Flags]
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
    }

    [System.Flags]
    public enum MetaKeyStates
    {
        None = 0,
    }
}
