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

namespace Java.IO
{
    [Register ("java/io/IOException", DoNotGenerateAcw = true)]
    public class IOException : Java.Lang.Exception
    {
        public IOException ()
        {
        }

        public IOException (string message)
            : base (message)
        {
        }
    }

    [Register ("java/io/FileNotFoundException", DoNotGenerateAcw = true)]
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException (string message)
            : base (message)
        {
        }
    }
}
