// Stand-in for Android.Util.IAttributeSet (Mono.Android): the XML attributes a layout hands to a view's
// constructor (the inflater gives each view those of its element).
using Android.Runtime;

namespace Android.Util
{
    [Register ("android/util/AttributeSet", "", "Android.Util.IAttributeSetInvoker")]
    public interface IAttributeSet : IJavaObject
    {
        /// <summary>The attribute's text as written, else null.</summary>
        string GetAttributeValue (string namespaceURI, string name);

        /// <summary>The resource id the attribute names (e.g. "@layout/row"), else the default.</summary>
        int GetAttributeResourceValue (string namespaceURI, string attribute, int defaultValue);
    }
}
