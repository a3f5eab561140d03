// Stand-in for Android.Widget.ImageView and ImageButton (Mono.Android): they keep the image (resource id,
// bitmap or drawable) and scale type the code sets; nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/ImageView", DoNotGenerateAcw = true)]
    public class ImageView : View
    {
        public ImageView (Context context)
            : base (context)
        {
        }

        public ImageView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected ImageView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual void SetImageResource (int resId)
        {
            ImageResource = resId;
            // Drawable stays null after a resource or bitmap is set here; Android resolves either
            // into a drawable that Drawable returns.
            Drawable = null;
            ImageBitmap = null;
        }

        internal int ImageResource { get; private set; }

        public virtual void SetImageBitmap (Android.Graphics.Bitmap bm)
        {
            ImageBitmap = bm;
            ImageResource = 0;
            Drawable = null;
        }

        internal Android.Graphics.Bitmap ImageBitmap { get; private set; }

        public virtual void SetImageDrawable (Android.Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
            ImageResource = 0;
            ImageBitmap = null;
        }

        public virtual Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        internal Android.Graphics.ColorFilter ColorFilter { get; private set; }

        public void SetColorFilter (Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode) => ColorFilter = new Android.Graphics.PorterDuffColorFilter (color, mode);

        public virtual void SetScaleType (ScaleType scaleType)
        {
            ScaleTypeValue = scaleType;
        }

        /// <summary>
        /// Null until SetScaleType is called; Android starts at FitCenter.
        /// </summary>
        internal ScaleType ScaleTypeValue { get; private set; }

        [Register ("android/widget/ImageView$ScaleType", DoNotGenerateAcw = true)]
        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType (string name)
            {
                Name = name;
            }

            internal string Name { get; }

            public static ScaleType Center { get; } = new ScaleType ("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType ("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType ("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType ("FIT_CENTER");
            public static ScaleType FitEnd { get; } = new ScaleType ("FIT_END");
            public static ScaleType FitXy { get; } = new ScaleType ("FIT_XY");

            public override string ToString () => Name;
        }
    }

    [Register ("android/widget/ImageButton", DoNotGenerateAcw = true)]
    public class ImageButton : ImageView
    {
        /// <summary>
        /// No background is set here, unlike Android's ImageButton, which takes one from the theme.
        /// </summary>
        public ImageButton (Context context)
            : base (context)
        {
        }
    }
}
