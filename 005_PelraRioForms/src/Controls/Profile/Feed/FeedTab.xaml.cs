/*
 * Xamarin.Forms view whose layout and children come from paired XAML.
 */
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    public partial class FeedTab : ContentView
    {
        public FeedTab()
        {
            // Builds the XAML-declared controls; must run before they're used.
            InitializeComponent();
        }
    }
}
