/*
 * Code-behind for a Xamarin.Forms view whose content the paired XAML defines.
 */
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    public partial class FeedTrip : ContentView
    {
        public FeedTrip()
        {
            // Must run first so the XAML-declared elements exist before use.
            InitializeComponent();
        }
    }
}
