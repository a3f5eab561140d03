// Stand-in for the layouts of Android.Widget (Mono.Android): FrameLayout, LinearLayout, RelativeLayout.
// They keep their children (see ViewGroup) and what the code sets on them; nothing is laid out.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/FrameLayout", DoNotGenerateAcw = true)]
    public class FrameLayout : ViewGroup
    {
        public FrameLayout (Context context)
            : base (context)
        {
        }

        public FrameLayout (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected FrameLayout (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        [Register ("android/widget/FrameLayout$LayoutParams", DoNotGenerateAcw = true)]
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams (int width, int height)
                : base (width, height)
            {
            }

            public LayoutParams (int width, int height, GravityFlags gravity)
                : base (width, height)
            {
                Gravity = gravity;
            }

            /// <summary>
            /// Defaults to 0 here; Android's default is -1, unspecified gravity.
            /// </summary>
            internal GravityFlags Gravity { get; set; }
        }
    }

    [Register ("android/widget/LinearLayout", DoNotGenerateAcw = true)]
    public class LinearLayout : ViewGroup
    {
        public LinearLayout (Context context)
            : base (context)
        {
        }

        public LinearLayout (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected LinearLayout (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Orientation Orientation { get; set; }

        /// <summary>
        /// Android fills a missing horizontal or vertical part with start or top, and starts at
        /// start and top; this stub keeps the value as given and starts at 0.
        /// </summary>
        public virtual void SetGravity (GravityFlags gravity)
        {
            Gravity = gravity;
        }

        internal GravityFlags Gravity { get; private set; }

        [Register ("android/widget/LinearLayout$LayoutParams", DoNotGenerateAcw = true)]
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams (int width, int height)
                : base (width, height)
            {
            }

            public float Weight { get; set; }

            /// <summary>
            /// Defaults to 0 here; Android's default is -1.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    [Register ("android/widget/RelativeLayout", DoNotGenerateAcw = true)]
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout (Context context)
            : base (context)
        {
        }

        public RelativeLayout (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected RelativeLayout (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        [Register ("android/widget/RelativeLayout$LayoutParams", DoNotGenerateAcw = true)]
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams (int width, int height)
                : base (width, height)
            {
            }

            readonly System.Collections.Generic.Dictionary<LayoutRules, int> rules = new System.Collections.Generic.Dictionary<LayoutRules, int> ();

            public void AddRule (LayoutRules verb) => rules[verb] = -1;

            public void AddRule (LayoutRules verb, int subject) => rules[verb] = subject;
        }
    }
}
