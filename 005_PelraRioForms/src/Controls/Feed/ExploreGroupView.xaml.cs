/*
 * Code-behind for a feed view that, each time its binding context changes, queues a main-thread
 * update which on iOS only sets its height request to the full screen height.
 */
using PelraRio.Common.ViewModels.Challenges;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExploreGroupView : ContentView
    {
        public ExploreGroupView() => InitializeComponent();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // Pixel height divided by density gives device-independent units, e.g. 2436 /
                    // 3 = 812.
                    HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
                }
            });
        }
    }
}
