/*
 * Code-behind for a Xamarin.Forms view whose content comes from its XAML markup.
 */
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    public partial class FeedProfileHeader : ContentView
    {
        public FeedProfileHeader()
        {
            // Builds the XAML-defined children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
