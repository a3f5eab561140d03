// Stand-in for Android.Util.DisplayMetrics (Mono.Android): the size and density of the screen. There is
// no screen here: density 1 (one pixel per dp) and size 0.
using Android.Runtime;

namespace Android.Util
{
    [Register ("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;

        public float ScaledDensity { get; set; } = 1f;

        public int DensityDpi { get; set; } = 160;

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        internal float Xdpi { get; set; } = 160f;
    }
}
