// Stand-in for Java.Net.URI (Mono.Android): a URI as text.
using Android.Runtime;

namespace Java.Net
{
    [Register ("java/net/URI", DoNotGenerateAcw = true)]
    public sealed class URI : Java.Lang.Object
    {
        readonly string text;

        public URI (string str)
        {
            text = str;
        }

        public override string ToString () => text;
    }
}
