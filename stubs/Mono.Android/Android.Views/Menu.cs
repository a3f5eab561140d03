// Stand-in for Android.Views' IMenu and IMenuItem (Mono.Android): an options menu and its items.
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/Menu", "", "Android.Views.IMenuInvoker")]
    public interface IMenu : IJavaObject
    {
        IMenuItem FindItem (int id);
    }

    [Register ("android/view/MenuItem", "", "Android.Views.IMenuItemInvoker")]
    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }
}
