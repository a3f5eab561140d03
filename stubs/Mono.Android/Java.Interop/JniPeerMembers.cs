// Stand-in for Java.Interop's peer-member tables (JniPeerMembers, JniType, JniInstanceMethods,
// JniStaticMethods), which binding code uses to find its Java class and call its Java methods.
// There is no Java VM here: no class is looked up (every class reference is the null reference),
// and no Java method runs. A call that needs a value gets the JNI default (0, false, the null
// reference), which means "no answer"; nothing here plays a device.
using System;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
        {
            ManagedPeerType = managedPeerType;
        }

        public JniType JniPeerType { get; } = new JniType ();

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; } = new JniInstanceMethods ();

        public JniStaticMethods StaticMethods { get; } = new JniStaticMethods ();
    }

    public sealed class JniType
    {
        /// <summary>No Java class is loaded, so its reference is the null reference.</summary>
        public JniObjectReference PeerReference => default;
    }

    public sealed class JniInstanceMethods
    {
        /// <summary>No Java object is created: the reference handed back is the null reference.</summary>
        public JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValues parameters) => default;

        public void FinishCreateInstance (string constructorSignature, IJavaPeerable self, JniArgumentValues parameters)
        {
        }

        public void InvokeVirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters)
        {
        }

        public bool InvokeVirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => false;

        public void InvokeNonvirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters)
        {
        }

        public bool InvokeNonvirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => false;

        public int InvokeNonvirtualInt32Method (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => 0;

        public long InvokeNonvirtualInt64Method (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => 0;

        public float InvokeNonvirtualSingleMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => 0;

        public JniObjectReference InvokeNonvirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => default;
    }

    public sealed class JniStaticMethods
    {
        public void InvokeVoidMethod (string encodedMember, JniArgumentValues parameters)
        {
        }

        public JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValues parameters) => default;
    }
}
