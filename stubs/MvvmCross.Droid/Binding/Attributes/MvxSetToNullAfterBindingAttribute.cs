// Stand-in for MvvmCross (binding attributes): marks a bound property that the binding clears when it goes away.
using System;

namespace MvvmCross.Binding.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}
