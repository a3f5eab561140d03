/*
 * Code-behind for a XAML content view; constructing it loads the compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedBumpAndComment : ContentView
    {
        public FeedBumpAndComment()
        {
            // Builds the children declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
