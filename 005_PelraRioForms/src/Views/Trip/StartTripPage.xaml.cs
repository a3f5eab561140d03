/*
 * Page for starting a trip, bound to StartTripViewModel, that uses the iOS safe area and drops
 * focus from the notes editor and re-enables it each time it appears.
 */
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Trip
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartTripPage : ContentPageBase<StartTripViewModel>
    {
        public StartTripPage()
        {
            InitializeComponent();
            // Keeps content clear of the iOS notch and status bar; other platforms ignore this
            // setting.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
        }

        protected override void OnAppearing()
        {
            // The editor changes are queued on the UI thread, so they run after this method
            // returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                notesEditor.Unfocus();
                notesEditor.IsEnabled = true;
            });

            base.OnAppearing();
        }
    }
}
