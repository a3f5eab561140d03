// Stand-in for Java.Interop's peer-member tables (JniPeerMembers, JniType, JniInstanceMethods,
// JniStaticMethods), which binding code uses to find its Java class and call its Java methods.
// There is no Java VM here: no class is looked up (every class reference is the null reference),
// and no Java method runs. A call that needs a value gets the JNI default (0, false, the null
// reference), which means "no answer"; nothing here plays a device. Three answers are kept, as a
// library with nothing attached gives them: a class's static accessor of its own instance (a
// manager's getManager or initAndGetInstance) hands back that one instance, an object's getter of
// a part of its own library (a manager's getScanWizard) hands back that one part, and a method that
// returns a java.util.List hands back an empty list. A library's Java half is absent, so a test or the
// example may play it (JavaSide): make one of its objects, say what a method of an object answers or
// does with the arguments the app hands it (a callback or listener the app made has a handle for this).
using System;
using System.Linq;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
        {
            ManagedPeerType = managedPeerType;
            StaticMethods = new JniStaticMethods (jniPeerTypeName, managedPeerType);
            InstanceMethods = new JniInstanceMethods (jniPeerTypeName);
        }

        public JniType JniPeerType { get; } = new JniType ();

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }
    }

    /// <summary>The Java objects handed out here, by handle: a class's own instance and parts, lists, strings handed to Java, the app's own callbacks and listeners, and what a played Java side made.</summary>
    static class JavaObjects
    {
        static readonly System.Collections.Generic.Dictionary<IntPtr, object> objects = new System.Collections.Generic.Dictionary<IntPtr, object> ();
        static readonly System.Collections.Generic.Dictionary<(IntPtr, string), JniObjectReference> parts = new System.Collections.Generic.Dictionary<(IntPtr, string), JniObjectReference> ();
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

        /// <summary>The object's handle (the null reference for none).</summary>
        public static IntPtr HandleOf (IJavaPeerable self) => (self as Android.Runtime.IJavaObject)?.Handle ?? IntPtr.Zero;

        public static void Set (IntPtr handle, object value)
        {
            lock (objects)
                if (value == null)
                    objects.Remove (handle);
                else
                    objects [handle] = value;
        }

        /// <summary>A peer of the Java class, made as the binding makes peers.</summary>
        public static JniObjectReference AddPeer (Type managedType)
            => Add (handle => Activator.CreateInstance (managedType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object [] { handle, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null));

        /// <summary>
        /// What the played Java side said the method answers; else a getter of a part of the object's own library
        /// hands back that one part; else a method that returns a java.util.List or an array answers an empty one.
        /// </summary>
        public static JniObjectReference Result (string jniTypeName, string encodedMember, IJavaPeerable self, JniArgumentValues parameters)
        {
            var handle = JavaObjects.HandleOf (self);
            if (JavaSide.TryAnswer (handle, encodedMember, parameters, out var answer))
                return answer is JniObjectReference reference ? reference : default;
            var returned = encodedMember.Substring (encodedMember.IndexOf (')') + 1);
            var package = jniTypeName.Substring (0, jniTypeName.LastIndexOf ('/') + 1);
            if (handle != IntPtr.Zero && encodedMember.StartsWith ("get") && encodedMember.Contains (".()L" + package) && BoundType (returned.Substring (1, returned.Length - 2)) is Type part)
                lock (parts)
                    return parts.TryGetValue ((handle, encodedMember), out var made) ? made : parts [(handle, encodedMember)] = AddPeer (part);
            return returned == "Ljava/util/List;" || returned.StartsWith ("[") ? Add (h => new System.Collections.Generic.List<object> ()) : default;
        }

        /// <summary>The managed type bound to a Java class (its Register name).</summary>
        static Type BoundType (string jniTypeName)
            => AppDomain.CurrentDomain.GetAssemblies ().SelectMany (a => { try { return a.GetTypes (); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); } })
                .FirstOrDefault (t => !t.IsAbstract && t.GetCustomAttributes (typeof (Android.Runtime.RegisterAttribute), false).Cast<Android.Runtime.RegisterAttribute> ().Any (r => r.Name == jniTypeName));
    }

    /// <summary>
    /// A library's Java half, played by a test or the example (there is none here): it makes one of the
    /// library's objects and says what a method of an object answers (a string, an int, an object or
    /// a list of objects), as the library would once its device did something, or what the method
    /// does with the call's arguments (a function of them, whose result is the answer). Nothing
    /// answers unless it was said so.
    /// </summary>
    public static class JavaSide
    {
        static readonly System.Collections.Generic.Dictionary<(IntPtr, string), object> answers = new System.Collections.Generic.Dictionary<(IntPtr, string), object> ();

        /// <summary>A new object of the library's Java class, seen through its binding.</summary>
        public static T New<T> () where T : Java.Lang.Object
            => (T) JavaObjects.Get (JavaObjects.AddPeer (typeof (T)).Handle);

        /// <summary>
        /// From now on the object's Java method (by name) answers the value; a function of the call's
        /// arguments (objects, strings, numbers) is run at each call and its result is the answer.
        /// </summary>
        public static void Answer (Java.Lang.Object self, string javaMethod, object value)
        {
            var answer = value is Func<object [], object> ? value : Value (value);
            lock (answers)
                answers [(self.Handle, javaMethod)] = answer;
        }

        static object Value (object value)
            => value is int || value == null ? value
                : value is Java.Lang.Object peer ? new JniObjectReference (peer.Handle)
                : JavaObjects.Add (handle => value is string ? value : ((System.Collections.IEnumerable) value).Cast<object> ().ToList ());

        internal static bool TryAnswer (IntPtr handle, string encodedMember, JniArgumentValues parameters, out object answer)
        {
            answer = null;
            lock (answers)
                if (handle == IntPtr.Zero || !answers.TryGetValue ((handle, encodedMember.Substring (0, encodedMember.IndexOf ('.'))), out answer))
                    return false;
            if (answer is Func<object [], object> does)
                answer = Value (does (Arguments (encodedMember, parameters)));
            return true;
        }

        /// <summary>The call's arguments by the method's JNI signature: an object (or string) by its handle, a boolean, a number.</summary>
        static object [] Arguments (string encodedMember, JniArgumentValues parameters)
        {
            var signature = encodedMember.Substring (encodedMember.IndexOf ('(') + 1, encodedMember.IndexOf (')') - encodedMember.IndexOf ('(') - 1);
            return System.Text.RegularExpressions.Regex.Matches (signature, @"\[*(L[^;]*;|.)").Cast<System.Text.RegularExpressions.Match> ()
                .Select ((type, slot) => type.Value [0] == 'L' || type.Value [0] == '[' ? JavaObjects.Get (new IntPtr (parameters [slot]))
                    : type.Value == "Z" ? (object) (parameters [slot] != 0) : type.Value == "J" ? (object) parameters [slot] : (int) parameters [slot])
                .ToArray ();
        }
    }

    public sealed class JniType
    {
        /// <summary>No Java class is loaded, so its reference is the null reference.</summary>
        public JniObjectReference PeerReference => default;
    }

    public sealed class JniInstanceMethods
    {
        readonly string jniTypeName;

        internal JniInstanceMethods (string jniTypeName)
        {
            this.jniTypeName = jniTypeName;
        }

        /// <summary>
        /// An object the app makes of a Java class (a callback or listener of its own) gets a handle, so
        /// the app may hand it to a library's Java side, which finds it by that handle.
        /// </summary>
        public JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValues parameters) => JavaObjects.Add (handle => null);

        public void FinishCreateInstance (string constructorSignature, IJavaPeerable self, JniArgumentValues parameters)
            => JavaObjects.Set (((Android.Runtime.IJavaObject) self).Handle, self);

        public void InvokeVirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters)
            => JavaSide.TryAnswer (JavaObjects.HandleOf (self), encodedMember, parameters, out _);

        public bool InvokeVirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => false;

        public void InvokeNonvirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters)
            => JavaSide.TryAnswer (JavaObjects.HandleOf (self), encodedMember, parameters, out _);

        public bool InvokeNonvirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => false;

        public int InvokeNonvirtualInt32Method (string encodedMember, IJavaPeerable self, JniArgumentValues parameters)
            => JavaSide.TryAnswer (JavaObjects.HandleOf (self), encodedMember, parameters, out var answer) && answer is int value ? value : 0;

        public long InvokeNonvirtualInt64Method (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => 0;

        public float InvokeNonvirtualSingleMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => 0;

        public JniObjectReference InvokeNonvirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValues parameters) => JavaObjects.Result (jniTypeName, encodedMember, self, parameters);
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
                return JavaObjects.Result (jniTypeName, encodedMember, null, parameters);
            lock (this)
                if (instance.Handle == IntPtr.Zero)
                    instance = JavaObjects.AddPeer (managedType);
            return instance;
        }
    }
}
