/*
 * Feed screen page that is typed to FeedViewModel through ContentPageBase and loads its layout
 * from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Feed;

namespace PelraRio.Forms.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedPage : ContentPageBase<FeedViewModel>
    {
        public FeedPage()
        {
            InitializeComponent();

            // On iOS, pads content inside the safe area so it clears the notch and home indicator;
            // other platforms ignore this.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
