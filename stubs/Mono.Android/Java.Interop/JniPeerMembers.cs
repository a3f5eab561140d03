// Stand-in for Java.Interop's peer-member tables (JniPeerMembers, JniType, JniInstanceMethods,
// JniStaticMethods), which binding code uses to find its Java class and call its Java methods.
// There is no Java VM here: no class is looked up (every class reference is the null reference),
// and no Java method runs. A call that needs a value gets the JNI default (0, false, the null
// reference), which means "no answer"; nothing here plays a device. Two answers are kept, as a
// library with nothing attached gives them: a class's static accessor of its own instance (a
// manager's getManager or initAndGetInstance) hands back that one instance, and a method that
// returns a java.util.List hands back an empty list.
using System;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
        {
            ManagedPeerType = managedPeerType;
            StaticMethods = new JniStaticMethods (jniPeerTypeName, managedPeerType);
        }

        public JniType JniPeerType { get; } = new JniType ();

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; } = new JniInstanceMethods ();

        public JniStaticMethods StaticMethods { get; }
    }

    /// <summary>The Java objects handed out here, by handle: a class's own instance and empty lists.</summary>
    static class JavaObjects
    {
        static readonly System.Collections.Generic.Dictionary<IntPtr, object> objects = new System.Collections.Generic.Dictionary<IntPtr, object> ();
        static long last;

        public static JniObjectReference Add (Func<IntPtr, object> create)
        {
            lock (objects) {
                var handle = new IntPtr (++last);
                objects [handle] = create (handle);
                return new JniObjectReference (handle);
            }
        }

        public static object Get (IntPtr handle)
        {
            lock (objects)
                return objects.TryGetValue (handle, out var value) ? value : null;
        }

        /// <summary>A method that returns a java.util.List answers an empty one.</summary>
        public static JniObjectReference Result (string encodedMember)
            => encodedMember.EndsWith (")Ljava/util/List;") ? Add (handle => new EmptyList ()) : default;
    }

    /// <summary>An empty java.util.List handed back by a call.</summary>
    sealed class EmptyList
    {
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

        public JniObjectReference InvokeNonvirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => JavaObjects.Result (encodedMember);
    }

    public sealed class JniStaticMethods
    {
        readonly string jniTypeName;
        readonly Type managedType;
        JniObjectReference instance;

        internal JniStaticMethods (string jniTypeName, Type managedType)
        {
            this.jniTypeName = jniTypeName;
            this.managedType = managedType;
        }

        public void InvokeVoidMethod (string encodedMember, JniArgumentValues parameters)
        {
        }

        /// <summary>A static accessor of the class's own instance hands back one instance, made as the binding makes peers.</summary>
        public JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValues parameters)
        {
            if (!encodedMember.EndsWith (")L" + jniTypeName + ";"))
                return JavaObjects.Result (encodedMember);
            lock (this)
                if (instance.Handle == IntPtr.Zero)
                    instance = JavaObjects.Add (handle => Activator.CreateInstance (managedType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                        null, new object [] { handle, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null));
            return instance;
        }
    }
}
