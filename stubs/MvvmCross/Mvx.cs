// Stand-in for MvvmCross (entry point): the static access to the IoC container that the app's code calls as Mvx.IoCProvider.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Instance;
    }
}
