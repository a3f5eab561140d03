/*
 * Code-behind for a Xamarin.Forms page typed to SelectBodyOfWaterViewModel through
 * ContentPageBase; it loads its compiled XAML and enables iOS safe-area insets.
 */
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Forms.Controls.Geography;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Trip
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BodyOfWaterSelectionPage : ContentPageBase<SelectBodyOfWaterViewModel>
    {
        public BodyOfWaterSelectionPage()
        {
            InitializeComponent();
            // On iOS, this keeps page content clear of the notch and home-indicator areas; other
            // platforms ignore this setting.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
