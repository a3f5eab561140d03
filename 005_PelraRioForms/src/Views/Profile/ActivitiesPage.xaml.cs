/*
 * Code-behind for an MvvmCross Forms page bound to ActivitiesViewModel, which loads its compiled
 * XAML and keeps content within the iOS safe area.
 */
using MvvmCross.Forms.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Profile.Feed;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesPage : ContentPageBase<ActivitiesViewModel>
    {
        public ActivitiesPage()
        {
            InitializeComponent();
            // Applies only on iOS, where the page content is inset clear of the notch and home
            // indicator.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
