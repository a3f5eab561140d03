// Stand-in for Android.Util.Log (Mono.Android): the device log. There is no logcat here; the lines go to
// standard error, with their level and tag.
using Android.Runtime;

namespace Android.Util
{
    [Register ("android/util/Log", DoNotGenerateAcw = true)]
    public sealed class Log : Java.Lang.Object
    {
        Log ()
        {
        }

        static int Write (string level, string tag, string msg)
        {
            System.Console.Error.WriteLine (level + "/" + tag + ": " + msg);
            return 0;
        }

        public static int Info (string tag, string msg) => Write ("I", tag, msg);

        public static int Error (string tag, string msg) => Write ("E", tag, msg);
    }

    [Register ("android/util/TypedValue", DoNotGenerateAcw = true)]
    public class TypedValue : Java.Lang.Object
    {
        /// <summary>Converts a dimension to pixels with the given metrics, as Android computes it.</summary>
        public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit) {
            case ComplexUnitType.Px: return value;
            case ComplexUnitType.Dip: return value * metrics.Density;
            case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
            case ComplexUnitType.Pt: return value * metrics.Xdpi * (1.0f / 72);
            case ComplexUnitType.In: return value * metrics.Xdpi;
            case ComplexUnitType.Mm: return value * metrics.Xdpi * (1.0f / 25.4f);
            default: return 0;
            }
        }
    }
}
