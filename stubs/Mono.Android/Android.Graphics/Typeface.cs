// Stand-in for Android.Graphics.Typeface (Mono.Android): a font. No font file is read here; a typeface
// keeps the asset path or family and style it was made from.
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Typeface", DoNotGenerateAcw = true)]
    public class Typeface : Java.Lang.Object
    {
        Typeface (string source, TypefaceStyle style)
        {
            Source = source;
            Style = style;
        }

        internal string Source { get; }

        internal TypefaceStyle Style { get; }
        public static Typeface DefaultBold { get; } = new Typeface ("sans-serif", TypefaceStyle.Bold);

        public static Typeface CreateFromAsset (AssetManager mgr, string path) => new Typeface (path, TypefaceStyle.Normal);

        internal static Typeface Create (Typeface family, TypefaceStyle style) => new Typeface (family?.Source, style);
    }

    [System.Flags]
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
    }
}
