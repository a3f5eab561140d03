// Stand-in for Android.Views.View (Mono.Android): a view on screen. Nothing is drawn or measured here;
// the view keeps what the code sets on it (id, tag, visibility, enabled, alpha, layout parameters,
// padding, listeners) and hands it back, and its size stays 0 as nothing lays it out.
using System;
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

        public virtual int Id { get; set; }

        /// <summary>The layout resource this view was inflated from (0 when made in code).</summary>
        internal int LayoutResource { get; set; }

        public virtual Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public virtual bool Clickable { get; set; }

        public virtual bool Selected { get; set; }

        public virtual float Alpha { get; set; } = 1f;

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public int Width => 0;

        public int Height => 0;

        public int MeasuredWidth => 0;

        public int MeasuredHeight => 0;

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

        public virtual bool PerformClick ()
        {
            var handler = Click;
            handler?.Invoke (this, EventArgs.Empty);
            return handler != null;
        }

        public virtual void SetOnClickListener (IOnClickListener l)
        {
            OnClickListener = l;
        }

        internal IOnClickListener OnClickListener { get; private set; }

        public virtual void Invalidate ()
        {
        }

        public virtual void RequestLayout ()
        {
        }

        public bool Post (Action action)
        {
            action ();
            return true;
        }

        protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged (int w, int h, int oldw, int oldh)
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

        protected virtual void OnFinishInflate ()
        {
        }

        public virtual bool OnTouchEvent (MotionEvent e) => false;

        [Register ("android/view/View$OnClickListener", "", "Android.Views.View/IOnClickListenerInvoker")]
        public interface IOnClickListener : IJavaObject
        {
            void OnClick (View v);
        }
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
