// Stand-in for Android.Content.Res.ColorStateList (Mono.Android): colours by view state. It keeps the
// default colour it was made with.
using Android.Graphics;
using Android.Runtime;

namespace Android.Content.Res
{
    [Register ("android/content/res/ColorStateList", DoNotGenerateAcw = true)]
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList (int[][] states, int[] colors)
        {
            DefaultColor = colors != null && colors.Length > 0 ? colors[colors.Length - 1] : 0;
        }

        internal int DefaultColor { get; }

        public static ColorStateList ValueOf (Color color) => new ColorStateList (new[] { new int[0] }, new[] { color.ToArgb () });
    }
}
