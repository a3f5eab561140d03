// Stand-in for Java.IO.File (Mono.Android): a path in the file system. It is the path and no more;
// its questions are answered by this machine's file system.
using System.IO;
using Android.Runtime;

namespace Java.IO
{
    [Register ("java/io/File", DoNotGenerateAcw = true)]
    public class File : Java.Lang.Object
    {
        public File (string pathname)
        {
            Path = pathname ?? throw new System.ArgumentNullException (nameof (pathname));
        }

        public File (string parent, string child)
            : this (parent == null ? child : System.IO.Path.Combine (parent, child))
        {
        }

        public File (File parent, string child)
            : this (parent?.Path, child)
        {
        }

        internal string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath (Path);

        public string Name => System.IO.Path.GetFileName (Path);

        public bool Exists () => System.IO.File.Exists (Path) || Directory.Exists (Path);

        public bool Mkdirs ()
        {
            if (Directory.Exists (Path))
                return false;
            Directory.CreateDirectory (Path);
            return true;
        }

        public Java.Net.URI ToURI () => new Java.Net.URI (new System.Uri (AbsolutePath).AbsoluteUri);

        public override string ToString () => Path;
    }
}
