// Stand-in for Android.Views.Window and IWindowManager (Mono.Android): the window of an activity or a
// dialog. It keeps the flags, layout size, gravity and background the code sets. The default display
// is the stand-in phone's screen (see DisplayMetrics).
using System;
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/Window", DoNotGenerateAcw = true)]
    public class Window : Java.Lang.Object
    {
        internal Window ()
        {
        }

        internal WindowManagerFlags Flags { get; private set; }

        internal int LayoutWidth { get; private set; } = ViewGroup.LayoutParams.MatchParent;

        internal int LayoutHeight { get; private set; } = ViewGroup.LayoutParams.MatchParent;

        internal GravityFlags Gravity { get; private set; }

        internal Android.Graphics.Drawables.Drawable Background { get; private set; }

        public virtual void AddFlags (WindowManagerFlags flags) => Flags |= flags;

        public virtual void ClearFlags (WindowManagerFlags flags) => Flags &= ~flags;

        public virtual void SetLayout (int width, int height)
        {
            LayoutWidth = width;
            LayoutHeight = height;
        }

        public virtual void SetGravity (GravityFlags gravity) => Gravity = gravity;

        public virtual void SetBackgroundDrawable (Android.Graphics.Drawables.Drawable drawable) => Background = drawable;
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2,
        KeepScreenOn = 128,
    }

    [Register ("android/view/WindowManager", "", "Android.Views.IWindowManagerInvoker")]
    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    [Register ("android/view/Display", DoNotGenerateAcw = true)]
    public class Display : Java.Lang.Object
    {
        /// <summary>The stand-in phone's screen (see DisplayMetrics).</summary>
        public void GetMetrics (Android.Util.DisplayMetrics outMetrics) => Android.Util.DisplayMetrics.Phone (outMetrics);
    }

    internal sealed class PhoneScreenWindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display ();
    }
}
