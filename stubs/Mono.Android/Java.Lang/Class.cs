// Stand-in for Java.Lang.Class and Java.Lang.Reflect.Method (Mono.Android): Java reflection. There is no
// Java VM here, so a class has no Java methods: looking one up throws NoSuchMethodException, as Java
// does for a method a class does not have.
using System;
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

        public Java.Lang.Reflect.Method GetMethod (string name, params Class[] parameterTypes) => throw new NoSuchMethodException (Name + "." + name);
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
        Method ()
        {
        }

        public Java.Lang.Object Invoke (Java.Lang.Object receiver, params Java.Lang.Object[] args) => throw new NotSupportedException ("There is no Java VM here.");
    }
}
