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

        public string GetString (int index) => null;

        public bool GetBoolean (int index, bool defValue) => defValue;

        public float GetFloat (int index, float defValue) => defValue;

        public int GetColor (int index, int defValue) => defValue;

        public void Recycle ()
        {
        }
    }
}
