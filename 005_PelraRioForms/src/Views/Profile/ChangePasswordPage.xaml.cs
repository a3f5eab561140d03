/*
 * Defines the change-password screen, which MvvmCross presents as a content page bound to
 * ChangePasswordViewModel, loading its XAML layout and keeping content inside the iOS safe area.
 */
using MvvmCross.Forms.Presenters.Attributes;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [MvxContentPagePresentation()]
    public partial class ChangePasswordPage : ContentPageBase<ChangePasswordViewModel>
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
            // This iOS-only setting pads the loaded layout clear of the notch and home indicator;
            // other platforms ignore it.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
