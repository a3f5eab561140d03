// Stand-in for Android.Runtime.JavaList and JavaList<T> (Mono.Android): a java.util.List seen from C#.
// No Java list exists here: the null reference gives null, as a null java.util.List does; a list a
// call hands back (see Java.Interop's JniPeerMembers: empty, or what a test's Java side answered)
// gives its items; a list made of items holds them.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    /// <summary>A java.util.List seen as a list of Java objects; none comes from Java here.</summary>
    [Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
    public class JavaList : Java.Lang.Object, System.Collections.IEnumerable
    {
        readonly System.Collections.Generic.List<object> items = new System.Collections.Generic.List<object> ();

        public JavaList ()
        {
        }

        public JavaList (System.Collections.IEnumerable items)
        {
            foreach (var item in items)
                this.items.Add (item);
        }

        public System.Collections.IEnumerator GetEnumerator () => items.GetEnumerator ();
    }

    public class JavaList<T> : Java.Lang.Object
    {
        public static IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
            => Java.Interop.JavaObjects.Get (handle) is System.Collections.IEnumerable items ? System.Linq.Enumerable.ToList (System.Linq.Enumerable.Cast<T> (items)) : null;
    }
}
