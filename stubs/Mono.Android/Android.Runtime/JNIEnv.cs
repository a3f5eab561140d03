// Stand-in for Android.Runtime's JNI plumbing (JNIEnv, JNINativeWrapper, JniHandleOwnership,
// IJavaObject, XAPeerMembers). There is no Java VM here: no Java array or object is made, and reading
// one back gives null; a string handed to Java, or one a played Java side answered with, is kept until
// its reference is deleted and reads back as that string (see Java.Interop's JavaSide).
using System;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class JNIEnv
    {
        public static IntPtr NewString (string text) => text == null ? IntPtr.Zero : JavaObjects.Add (handle => text).Handle;

        public static string GetString (IntPtr value, JniHandleOwnership transfer) => JavaObjects.Get (value) as string;

        /// <summary>The elements Java.Interop's JavaObjects keeps for the handle (none, for a library method's empty array) as an array; else null.</summary>
        public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (!(JavaObjects.Get (array_ptr) is System.Collections.IList elements))
                return null;
            var array = Array.CreateInstance (element_type, elements.Count);
            for (var i = 0; i < elements.Count; i++)
                array.SetValue (Convert.ChangeType (elements [i], element_type), i);
            return array;
        }

        public static void DeleteLocalRef (IntPtr handle) => JavaObjects.Set (handle, null);

        public static IntPtr StartCreateInstance (string jniClassName, string signature) => IntPtr.Zero;

        public static void FinishCreateInstance (IntPtr instance, string signature)
        {
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>Java would call the delegate through this wrapper; here it is the delegate itself.</summary>
        public static Delegate CreateDelegate (Delegate dlg) => dlg;
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers (string jniPeerTypeName, Type managedPeerType)
            : base (jniPeerTypeName, managedPeerType)
        {
        }
    }
}
