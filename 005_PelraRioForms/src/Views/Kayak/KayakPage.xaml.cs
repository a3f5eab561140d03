/*
 * Code-behind for a XAML-compiled page tied by its base type to a kayak view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Kayak
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KayakPage : ContentPageBase<Common.ViewModels.Gear.Vessels.Kayaks.KayakViewModel>
    {
        public KayakPage()
        {
            InitializeComponent();
            // Pads content inside the iOS safe area; other platforms ignore this setting.
            this.On<iOS>().SetUseSafeArea(true);
        }
    }
}
