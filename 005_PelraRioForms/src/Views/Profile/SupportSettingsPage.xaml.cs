/*
 * Code-behind for a Xamarin.Forms page typed on SupportSettingsViewModel, with its XAML compiled
 * at build time.
 */
using PelraRio.Common.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportSettingsPage : ContentPageBase<SupportSettingsViewModel>
    {
        public SupportSettingsPage()
        {
            // Builds the page's XAML-defined content; named elements from the markup are usable
            // only after this runs.
            InitializeComponent();
        }
    }
}
