// Stand-in for Android.Util.IAttributeSet (Mono.Android): the XML attributes a layout hands to a view's
// constructor. No layout XML is inflated here, so callers only pass it along.
using Android.Runtime;

namespace Android.Util
{
    [Register ("android/util/AttributeSet", "", "Android.Util.IAttributeSetInvoker")]
    public interface IAttributeSet : IJavaObject
    {
    }
}
