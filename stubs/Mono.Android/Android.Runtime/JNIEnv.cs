// Stand-in for Android.Runtime's JNI plumbing (JNIEnv, JNINativeWrapper, JniHandleOwnership,
// IJavaObject, XAPeerMembers). There is no Java VM here: no Java string, array or object is made,
// every handle is the null reference, and reading one back gives null (a string a test's Java side
// answered with reads back as that string; see Java.Interop's JavaSide).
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
        public static IntPtr NewString (string text) => IntPtr.Zero;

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

        public static void DeleteLocalRef (IntPtr handle)
        {
        }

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
