// Stand-in for Java.Lang.IRunnable (Mono.Android): the type bound callbacks receive for java.lang.Runnable.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register ("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
    public interface IRunnable : IJavaObject, IDisposable, IJavaPeerable
    {
    }
}
