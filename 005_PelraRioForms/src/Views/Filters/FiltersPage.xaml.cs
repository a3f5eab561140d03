/*
 * Code-behind for a compiled XAML page typed to the filters view model; on iOS, its content is
 * inset to stay clear of the notch and home indicator.
 */
using PelraRio.Common.ViewModels.Filters;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Filters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltersPage : ContentPageBase<FiltersViewModel>
    {
        public FiltersPage()
        {
            InitializeComponent();
            // Only the iOS renderer reads this setting, so other platforms ignore it.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
