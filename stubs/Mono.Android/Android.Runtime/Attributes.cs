// Stand-in for Android.Runtime's attributes and resource-id plumbing (Mono.Android): [GeneratedEnum],
// [Preserve], and ResourceIdManager. The attributes only mark code; there are no library resources to
// renumber here, so updating the id values does nothing.
using System;

namespace Android.Runtime
{
    [AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = false)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage (AttributeTargets.All, AllowMultiple = false)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues ()
        {
        }
    }
}
