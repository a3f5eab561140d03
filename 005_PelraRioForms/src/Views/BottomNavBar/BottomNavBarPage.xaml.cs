/*
 * Builds the bottom navigation bar page on ContentPageBase with BottomNavBarViewModel, loading its
 * compiled XAML.
 */
using PelraRio.Common.ViewModels.BottomNavBar;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.BottomNavBar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomNavBarPage : ContentPageBase<BottomNavBarViewModel>
    {
        public BottomNavBarPage()
        {
            InitializeComponent();
            // On iOS, pads the page content so notches and system bars do not cover it; other
            // platforms ignore this setting.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
