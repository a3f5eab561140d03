/*
 * A TextView that draws its text with a font loaded from the app's assets. Every constructor calls
 * init, so the font is applied whether the view is created in code or inflated from a layout.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

using Application = Android.App.Application;

namespace LorveNex.Droid.Views
{
    public class FATextView : TextView
    {
        void init()
        {
            // A new Typeface is loaded from the asset each time a view is constructed.
            Typeface typeface = Typeface.CreateFromAsset(Application.Context.Assets, "MegaAwesomeFont5.otf");

            SetTypeface(typeface, Android.Graphics.TypefaceStyle.Normal);
        }

        public FATextView(Context context)
            : base(context)
        {
            init();
        }

        public FATextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            init();
        }

        public FATextView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            init();
        }

        public FATextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            init();
        }
    }
}
