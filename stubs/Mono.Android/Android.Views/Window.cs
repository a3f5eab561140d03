// Stand-in for Android.Views.Window and IWindowManager (Mono.Android): the window of an activity or a
// dialog. It keeps the flags, layout size, gravity and background the code sets. The default display
// is that of no screen (see DisplayMetrics).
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

        public WindowManagerFlags Flags { get; private set; }

        internal int LayoutWidth { get; private set; } = ViewGroup.LayoutParams.MatchParent;

        internal int LayoutHeight { get; private set; } = ViewGroup.LayoutParams.MatchParent;

        internal GravityFlags Gravity { get; private set; }

        internal Android.Graphics.Drawables.Drawable Background { get; private set; }

        internal SoftInput SoftInputMode { get; private set; }

        public virtual View DecorView { get; internal set; }

        public virtual void AddFlags (WindowManagerFlags flags) => Flags |= flags;

        public virtual void ClearFlags (WindowManagerFlags flags) => Flags &= ~flags;

        public virtual void SetFlags (WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);

        public virtual void SetLayout (int width, int height)
        {
            LayoutWidth = width;
            LayoutHeight = height;
        }

        public virtual void SetGravity (GravityFlags gravity) => Gravity = gravity;

        public virtual void SetBackgroundDrawable (Android.Graphics.Drawables.Drawable drawable) => Background = drawable;

        public virtual void SetSoftInputMode (SoftInput mode) => SoftInputMode = mode;

        public virtual void SetStatusBarColor (Android.Graphics.Color color) => StatusBarColor = color;

        internal Android.Graphics.Color StatusBarColor { get; private set; }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        AllowLockWhileScreenOn = 1,
        DimBehind = 2,
        NotFocusable = 8,
        NotTouchable = 16,
        KeepScreenOn = 128,
        LayoutNoLimits = 512,
        Fullscreen = 1024,
        Secure = 8192,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = -2147483648,
    }

    [Register ("android/view/WindowManager", "", "Android.Views.IWindowManagerInvoker")]
    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    [Register ("android/view/Display", DoNotGenerateAcw = true)]
    public class Display : Java.Lang.Object
    {
        /// <summary>There is no screen: the metrics keep the values of no screen (see DisplayMetrics).</summary>
        public void GetMetrics (Android.Util.DisplayMetrics outMetrics)
        {
        }

        public void GetSize (Android.Graphics.Point outSize)
        {
        }

        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    internal sealed class NoScreenWindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display ();
    }
}
