// Stand-in for Android.Content.Res.TypedArray (Mono.Android): the styled attributes read from a layout.
// No layout XML is inflated here, so no attribute has a value: every read gives the caller's default.
using Android.Runtime;

namespace Android.Content.Res
{
    [Register ("android/content/res/TypedArray", DoNotGenerateAcw = true)]
    public class TypedArray : Java.Lang.Object
    {
        internal TypedArray ()
        {
        }

        public int Length () => 0;

        public bool HasValue (int index) => false;

        public string GetString (int index) => null;

        public bool GetBoolean (int index, bool defValue) => defValue;

        public int GetInt (int index, int defValue) => defValue;

        public int GetInteger (int index, int defValue) => defValue;

        public float GetFloat (int index, float defValue) => defValue;

        public int GetColor (int index, int defValue) => defValue;

        public float GetDimension (int index, float defValue) => defValue;

        public int GetDimensionPixelSize (int index, int defValue) => defValue;

        public int GetDimensionPixelOffset (int index, int defValue) => defValue;

        public int GetResourceId (int index, int defValue) => defValue;

        public Android.Graphics.Drawables.Drawable GetDrawable (int index) => null;

        public void Recycle ()
        {
        }
    }
}
