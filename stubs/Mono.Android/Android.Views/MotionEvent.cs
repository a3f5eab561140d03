// Stand-in for Android.Views.MotionEvent (Mono.Android): a touch. No screen is touched here; an event
// holds the action and position it was made with.
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/MotionEvent", DoNotGenerateAcw = true)]
    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent (long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            x_ = x;
            y_ = y;
        }

        readonly float x_, y_;

        public long DownTime { get; }

        public long EventTime { get; }

        /// <summary>
        /// This stub carries one pointer, with index and id 0; Android events may hold several
        /// pointers with other ids.
        /// </summary>
        public int GetPointerId (int pointerIndex) => pointerIndex == 0 ? 0 : throw new Java.Lang.IllegalArgumentException ("pointerIndex out of range");

        public int FindPointerIndex (int pointerId) => pointerId == 0 ? 0 : -1;

        public float GetX (int pointerIndex) => GetPointerId (pointerIndex) == 0 ? x_ : 0;

        public float GetY (int pointerIndex) => GetPointerId (pointerIndex) == 0 ? y_ : 0;

        public MotionEventActions Action { get; }

        public float GetX () => x_;

        public float GetY () => y_;
    }

    [System.Flags]
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
        PointerIndexMask = 65280,
        PointerIndexShift = 8,
    }
}
