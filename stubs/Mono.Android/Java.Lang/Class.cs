// Stand-in for Java.Lang.Class and Java.Lang.Reflect.Method (Mono.Android): Java reflection. There is no
// Java VM here, so a class has the Java methods its stand-in registers under their Java names (a hidden one
// such as BluetoothDevice.removeBond); looking up another throws NoSuchMethodException, as Java does for a
// method a class does not have.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed class Class : Object
    {
        Class (Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        internal string Name => Type.FullName;

        internal static Class FromType (Type type) => new Class (type);

        public Java.Lang.Reflect.Method GetMethod (string name, params Class[] parameterTypes)
        {
            var method = Type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault (m => m.GetCustomAttribute<RegisterAttribute> ()?.Name == name);
            return method != null ? new Java.Lang.Reflect.Method (method) : throw new NoSuchMethodException (Name + "." + name);
        }
    }

    [Register ("java/lang/ReflectiveOperationException", DoNotGenerateAcw = true)]
    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException (string message)
            : base (message)
        {
        }
    }

    [Register ("java/lang/NoSuchMethodException", DoNotGenerateAcw = true)]
    public class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException (string message)
            : base (message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    [Register ("java/lang/reflect/Method", DoNotGenerateAcw = true)]
    public sealed class Method : Java.Lang.Object
    {
        readonly MethodInfo method;

        internal Method (MethodInfo method)
        {
            this.method = method;
        }

        /// <summary>Runs the method; a result that is no Java object (a primitive) gives null here.</summary>
        public Java.Lang.Object Invoke (Java.Lang.Object receiver, params Java.Lang.Object[] args)
            => method.Invoke (receiver, args == null || args.Length == 0 ? null : args) as Java.Lang.Object;
    }
}
