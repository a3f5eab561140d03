// Stand-in for Java.Interop.ExportAttribute (Mono.Android): exports a method to Java (for android:onClick,
// lifecycle annotations and the like). There is no Java here; it only marks the method.
using System;

namespace Java.Interop
{
    [AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute ()
        {
        }
    }
}
