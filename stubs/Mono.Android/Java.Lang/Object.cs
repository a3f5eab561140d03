// Stand-in for Java.Lang.Object (Mono.Android): the base of every bound Java type. It keeps the
// handle it is given; no Java object stands behind it, so looking up the managed peer of a handle
// finds only the few objects Java.Interop's JniPeerMembers hands back.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register ("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IDisposable, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers ("java/lang/Object", typeof (Object));

        IntPtr handle;

        public Object ()
        {
        }

        public Object (IntPtr handle, JniHandleOwnership transfer)
        {
            this.handle = handle;
        }

        public IntPtr Handle => handle;

        public Class Class => Class.FromType (GetType ());

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
        }

        /// <summary>No Java object exists, so no handle has a managed peer: the answer is null.</summary>
        public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
            where T : class, IJavaObject
        {
            return null;
        }

        /// <summary>The managed peer of a handle JniPeerMembers handed back; any other handle has none.</summary>
        public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer)
            where T : class, IJavaObject
        {
            return JavaObjects.Get (handle) as T;
        }

        public void Dispose ()
        {
        }

        /// <summary>A C# value handed to Java is boxed in its Java class, as the binding does.</summary>
        public static implicit operator Object (int value) => new Integer (value);

        public static explicit operator int (Object value) => (int) (Integer) value;
    }
}
