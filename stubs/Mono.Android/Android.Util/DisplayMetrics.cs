// Stand-in for Android.Util.DisplayMetrics (Mono.Android): the size and density of the screen. A new one
// holds density 1 and size 0; the app's resources and the display give the stand-in phone's screen, the one
// Xamarin.Essentials' stand-in describes (1080 x 2340 pixels at density 2.75).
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

        /// <summary>Fills the metrics with the stand-in phone's screen.</summary>
        internal static DisplayMetrics Phone (DisplayMetrics metrics)
        {
            metrics.WidthPixels = 1080;
            metrics.HeightPixels = 2340;
            metrics.Density = metrics.ScaledDensity = 2.75f;
            metrics.DensityDpi = 440;
            metrics.Xdpi = 440f;
            return metrics;
        }
    }
}
