/*
 * Xamarin.Forms page code-behind whose base class is parameterized by TestingSettingsViewModel;
 * its XAML is compiled at build time.
 */
using PelraRio.Common.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TestingSettingsPage : ContentPageBase<TestingSettingsViewModel>
{
    public TestingSettingsPage()
    {
        // Builds the page's controls from its XAML, so named elements exist only after this call.
        InitializeComponent();
    }
}
