// Stand-in for Java.IO.ISerializable (Mono.Android): java.io.Serializable, the marker of values a Bundle
// or Intent may carry.
using Android.Runtime;

namespace Java.IO
{
    [Register ("java/io/Serializable", "", "Java.IO.ISerializableInvoker")]
    public interface ISerializable : IJavaObject
    {
    }
}
