using System.IO;
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;

namespace LorveNex.Droid.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Density-independent pixels to screen pixels, e.g. 10 dp is 30 px at density 3.
        /// </summary>
        public static float PixelsFromDP(this Context context, float dp)
            => dp * context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// Scale-independent pixels (text sizes) to screen pixels, following the font scale.
        /// </summary>
        public static float SPToPixels(this Context context, float sp)
            => sp * context.Resources.DisplayMetrics.ScaledDensity;

        /// <summary>
        /// The drawable resource named like the file, e.g. "Vessel_Placeholder.png" finds
        /// vessel_placeholder; null when there is no such drawable.
        /// </summary>
        public static Drawable DrawableForName(this Context context, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;

            var id = context.Resources.GetIdentifier(Path.GetFileNameWithoutExtension(name).ToLower(), "drawable", context.PackageName);
            return id == 0 ? null : ContextCompat.GetDrawable(context, id);
        }

        /// <summary>
        /// A constraint set holding the layout's current constraints, to change and apply back.
        /// </summary>
        public static ConstraintSet GetNewConstraintSet(this ConstraintLayout layout)
        {
            var set = new ConstraintSet();
            set.Clone(layout);
            return set;
        }
    }
}
