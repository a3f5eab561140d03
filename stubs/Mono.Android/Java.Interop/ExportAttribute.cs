// Stand-in for Java.Interop.ExportAttribute (Mono.Android): exports a method to Java under a name (for
// android:onClick and the like). It only records the name.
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
