// Stand-in for Java.IO's IOException and FileNotFoundException (Mono.Android): the Java I/O errors the
// code may meet. Each keeps its message.
using Android.Runtime;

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
