/*
 * A view whose contents are defined entirely in its XAML markup.
 */
using PelraRio.Common.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedTripsMap : ContentView
    {
        public FeedTripsMap()
        {
            // Builds the child controls from the XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
