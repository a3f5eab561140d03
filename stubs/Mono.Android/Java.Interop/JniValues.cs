// Stand-in for Java.Interop's JNI values: object references, argument slots and the peer interface.
// There is no Java: a slot keeps its value (a number, or an object's handle) for the library's Java
// side a test or the example plays (see JniPeerMembers' JavaSide).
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
            Value = value;
        }

        public JniArgumentValue (long value)
        {
            Value = value;
        }

        public JniArgumentValue (bool value)
        {
            Value = value ? 1 : 0;
        }

        public JniArgumentValue (IntPtr value)
        {
            Value = (long) value;
        }

        internal long Value { get; }
    }

    /// <summary>
    /// Stands in for the <c>JniArgumentValue*</c> parameter of the invoke methods, so that binding
    /// code may pass its stack-allocated slots from unsafe members and <c>null</c> from safe ones.
    /// The slots live on the caller's stack, so they are read during the call only.
    /// </summary>
    public sealed unsafe class JniArgumentValues
    {
        readonly JniArgumentValue* values;

        JniArgumentValues (JniArgumentValue* values)
        {
            this.values = values;
        }

        public static implicit operator JniArgumentValues (JniArgumentValue* values) => values == null ? null : new JniArgumentValues (values);

        internal long this [int slot] => values [slot].Value;
    }

    public interface IJavaPeerable
    {
    }
}
