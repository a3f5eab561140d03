// Stand-in for Android.Runtime.JavaList<T> (Mono.Android): a java.util.List seen as an IList<T>.
// No Java list exists here, so a handle (always the null reference) gives null, as a null
// java.util.List does.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public class JavaList<T> : Java.Lang.Object
    {
        public static IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => null;
    }
}
