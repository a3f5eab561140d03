/*
 * Code-behind for a Xamarin.Forms page typed to BrandBadgesEarnedViewModel that builds its
 * compiled XAML and keeps iOS content within the safe area.
 */
namespace PelraRio.Forms.Views.Profile
{
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    using viewModels = global::PelraRio.Common.ViewModels.Profile.Badges;
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BrandBadgesEarnedPage : ContentPageBase<viewModels.BrandBadgesEarnedViewModel>
    {
        public BrandBadgesEarnedPage()
        {
            // Builds the visual tree from the XAML, which is compiled at build time by the
            // attribute above.
            this.InitializeComponent();
            // On iOS, insets the content away from the notch and home indicator; other platforms
            // ignore this setting.
            global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<global::Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }
    }
}
