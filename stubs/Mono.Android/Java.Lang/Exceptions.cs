// Stand-in for the Java exception classes (Mono.Android): Java.Lang.Throwable and the exceptions the
// code throws or catches. Each keeps its message.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable ()
        {
        }

        public Throwable (string message)
            : base (message)
        {
        }

        /// <summary>
        /// Handle is always IntPtr.Zero in this stub, unlike Mono.Android, where a Throwable wraps
        /// a handle to its Java peer.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        /// <summary>
        /// Does nothing here, whereas Mono.Android's Dispose releases the Java peer.
        /// </summary>
        public void Dispose ()
        {
        }
    }

    [Register ("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : Throwable
    {
        public Exception ()
        {
        }

        public Exception (string message)
            : base (message)
        {
        }
    }

    [Register ("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public class RuntimeException : Exception
    {
        public RuntimeException ()
        {
        }

        public RuntimeException (string message)
            : base (message)
        {
        }
    }

    [Register ("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException (string message)
            : base (message)
        {
        }
    }

    [Register ("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException (string message)
            : base (message)
        {
        }
    }
}

namespace Java.Lang
{
    [Register ("java/lang/Error", DoNotGenerateAcw = true)]
    public class Error : Throwable
    {
        public Error ()
        {
        }
    }

    [Register ("java/lang/OutOfMemoryError", DoNotGenerateAcw = true)]
    public class OutOfMemoryError : Error
    {
    }
}
