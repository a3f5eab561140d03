/*
 * Page typed to LogbookStatisticsViewModel through its base class; the constructor builds the
 * compiled XAML, then turns on iOS safe-area layout.
 */
using PelraRio.Common.ViewModels.Profile.Stats;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsPage : ContentPageBase<LogbookStatisticsViewModel>
    {
        public StatsPage()
        {
            InitializeComponent();
            // Keeps content clear of the iOS notch and home indicator; other platforms ignore this
            // setting.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
