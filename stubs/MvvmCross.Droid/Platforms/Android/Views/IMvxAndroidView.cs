// Stand-in for MvvmCross (Android views): what an activity or fragment view of MvvmCross is to the presenter —
// a view with a view model and a binding context.
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public interface IMvxAndroidView : IMvxBindingContextOwner
    {
        IMvxViewModel ViewModel { get; set; }
    }
}
