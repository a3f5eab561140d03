/*
 * Code-behind for a build-time-compiled XAML content view that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Common;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedTripsHeader : ContentView
    {
        public FeedTripsHeader()
        {
            // Builds the children declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
