// Stand-in for Android.Views.View (Mono.Android): a view on screen. Nothing is drawn or measured here;
// the view keeps what the code sets on it (id, tag, visibility, enabled, alpha, layout parameters,
// padding, listeners) and hands it back; a shown window's layout gives each view the size its layout
// parameters give it.
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Register ("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        public View (Context context)
        {
            Context = context;
        }

        public View (Context context, IAttributeSet attrs)
            : this (context)
        {
        }

        public View (Context context, IAttributeSet attrs, int defStyleAttr)
            : this (context)
        {
        }

        public View (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this (context)
        {
        }

        protected View (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.System;

        /// <summary>Shown when it and its parents are visible and it is in a window; nothing is in a window here.</summary>
        public bool IsShown => false;

        public virtual int Id { get; set; }

        /// <summary>The layout resource this view was inflated from (0 when made in code).</summary>
        internal int LayoutResource { get; set; }

        public virtual Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public virtual bool Clickable { get; set; }

        public virtual float Alpha { get; set; } = 1f;

        public virtual Android.Graphics.Drawables.Drawable Background { get; set; }

        public virtual Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public virtual void SetBackgroundColor (Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable (color);

        /// <summary>No resources are compiled here: the view keeps the resource id and no drawable.</summary>
        public virtual void SetBackgroundResource (int resid)
        {
            BackgroundResource = resid;
            Background = null;
        }

        internal int BackgroundResource { get; private set; }

        public virtual float Elevation { get; set; }

        public virtual float Rotation { get; set; }

        public int Top { get; set; }

        public int Bottom { get; set; }

        internal virtual bool Focusable { get; set; }

        public virtual bool FocusableInTouchMode { get; set; }

        internal bool IsFocused { get; private set; }

        /// <summary>Takes the focus when the view may have it, as Android does for a focusable view.</summary>
        public bool RequestFocus ()
        {
            IsFocused = Focusable || FocusableInTouchMode;
            return IsFocused;
        }

        public virtual TextAlignment TextAlignment { get; set; }

        /// <summary>The view is in no window here: no window token (null), as for a view not attached.</summary>
        public Android.OS.IBinder WindowToken => null;

        ViewTreeObserver viewTreeObserver;

        public ViewTreeObserver ViewTreeObserver => viewTreeObserver ?? (viewTreeObserver = new ViewTreeObserver ());

        public virtual void BringToFront ()
        {
            if (Parent is ViewGroup group)
                group.MoveToFront (this);
        }

        public void SetWillNotDraw (bool willNotDraw) => WillNotDraw = willNotDraw;

        internal bool WillNotDraw { get; private set; }

        static int lastGeneratedId;

        /// <summary>A fresh id for a view made in code, as Android hands them out (1, 2, 3, ...; below the ids of compiled resources).</summary>
        public static int GenerateViewId () => System.Threading.Interlocked.Increment (ref lastGeneratedId);

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public virtual LayoutDirection LayoutDirection { get; set; }

        public IViewParent Parent { get; internal set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>Android's layout of a shown window whose root this is (filling the screen): each view takes the size its layout
        /// parameters give it in its parent (match_parent fills it, a size is that, wrap_content measures nothing here: 0); then the
        /// global-layout listeners are told.</summary>
        internal void LayOut ()
        {
            var views = new System.Collections.Generic.List<View> ();
            AddTree (views);
            Width = Resources.DisplayMetrics.WidthPixels;
            Height = Resources.DisplayMetrics.HeightPixels;
            foreach (var view in views.Skip (1)) {
                view.Width = SizeIn (view.LayoutParameters?.Width, ((View) view.Parent).Width);
                view.Height = SizeIn (view.LayoutParameters?.Height, ((View) view.Parent).Height);
            }
            foreach (var view in views)
                view.viewTreeObserver?.DispatchOnGlobalLayout ();
        }

        static int SizeIn (int? size, int parent) => size == ViewGroup.LayoutParams.MatchParent ? parent : Math.Max (size ?? 0, 0);

        internal virtual void AddTree (System.Collections.Generic.List<View> views) => views.Add (this);

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public virtual void SetPadding (int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual View FindViewById (int id) => Id == id && id != 0 ? this : FindChildById (id);

        internal virtual View FindChildById (int id) => null;

        public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;

        public event EventHandler Click;

        public bool HasOnClickListeners => Click != null;

        /// <summary>A tap on the view, as a finger's: its click handlers run.</summary>
        public virtual bool PerformClick ()
        {
            Click?.Invoke (this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>Nothing is drawn here: the animation is kept as the view's animation and does not run.</summary>
        public virtual void StartAnimation (Android.Views.Animations.Animation animation)
        {
            Animation = animation;
        }

        internal Android.Views.Animations.Animation Animation { get; set; }

        public virtual void Invalidate ()
        {
        }

        public bool Post (Action action)
        {
            action ();
            return true;
        }

        protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnDraw (Android.Graphics.Canvas canvas)
        {
        }

        protected virtual void OnAttachedToWindow ()
        {
        }

        protected virtual void OnDetachedFromWindow ()
        {
        }

        public virtual bool OnTouchEvent (MotionEvent e) => false;

        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>Hands a touch to the view as a finger would: its Touch handlers first, else OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent (MotionEvent e)
        {
            if (Touch != null) {
                var args = new TouchEventArgs (true, e);
                Touch (this, args);
                if (args.Handled)
                    return true;
            }
            return OnTouchEvent (e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs (bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            internal bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        [Register ("android/view/View$OnClickListener", "", "Android.Views.View/IOnClickListenerInvoker")]
        public interface IOnClickListener : IJavaObject
        {
            void OnClick (View v);
        }
    }

    public enum LayoutDirection
    {
        Ltr = 0,
        Rtl = 1,
    }

    public enum TextAlignment
    {
        Center = 4,
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Register ("android/view/ViewParent", "", "Android.Views.IViewParentInvoker")]
    public interface IViewParent : IJavaObject
    {
    }
}
