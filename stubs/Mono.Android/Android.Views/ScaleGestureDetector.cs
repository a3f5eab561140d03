// Stand-in for Android.Views.ScaleGestureDetector (Mono.Android): finds two-finger pinches in touch
// events. The events here are made in code with one pointer, so no pinch is ever in progress: the scale
// factor stays 1 and the focus at 0.
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/ScaleGestureDetector", DoNotGenerateAcw = true)]
    public class ScaleGestureDetector : Java.Lang.Object
    {
        readonly IOnScaleGestureListener listener;

        public ScaleGestureDetector (Context context, IOnScaleGestureListener listener)
        {
            this.listener = listener;
        }

        public bool IsInProgress => false;

        public float FocusX => 0;

        public float FocusY => 0;

        public float ScaleFactor => 1f;

        /// <summary>One pointer cannot pinch: the event is taken and no gesture starts.</summary>
        public virtual bool OnTouchEvent (MotionEvent e) => true;

        [Register ("android/view/ScaleGestureDetector$OnScaleGestureListener", "", "Android.Views.ScaleGestureDetector/IOnScaleGestureListenerInvoker")]
        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale (ScaleGestureDetector detector);

            bool OnScaleBegin (ScaleGestureDetector detector);

            void OnScaleEnd (ScaleGestureDetector detector);
        }

        [Register ("android/view/ScaleGestureDetector$SimpleOnScaleGestureListener", DoNotGenerateAcw = true)]
        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale (ScaleGestureDetector detector) => false;

            public virtual bool OnScaleBegin (ScaleGestureDetector detector) => true;

            public virtual void OnScaleEnd (ScaleGestureDetector detector)
            {
            }
        }
    }
}
