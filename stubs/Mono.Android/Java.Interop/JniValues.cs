// Stand-in for Java.Interop's JNI values: object references, argument slots and the peer interface.
// Nothing is passed to Java (there is none), so the argument slots keep nothing.
using System;

namespace Java.Interop
{
    /// <summary>A reference to a Java object: the null reference, or one of the few objects JniPeerMembers hands back.</summary>
    public struct JniObjectReference
    {
        public JniObjectReference (IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    /// <summary>One argument slot of a JNI call, filled on the caller's stack.</summary>
    public struct JniArgumentValue
    {
        public JniArgumentValue (int value)
        {
        }

        public JniArgumentValue (long value)
        {
        }

        public JniArgumentValue (bool value)
        {
        }

        public JniArgumentValue (IntPtr value)
        {
        }
    }

    /// <summary>
    /// Stands in for the <c>JniArgumentValue*</c> parameter of the invoke methods, so that binding
    /// code may pass its stack-allocated slots from unsafe members and <c>null</c> from safe ones.
    /// There is no Java method to receive the arguments, so they are not kept.
    /// </summary>
    public sealed class JniArgumentValues
    {
        JniArgumentValues ()
        {
        }

        public static unsafe implicit operator JniArgumentValues (JniArgumentValue* values) => null;
    }

    public interface IJavaPeerable
    {
    }
}
