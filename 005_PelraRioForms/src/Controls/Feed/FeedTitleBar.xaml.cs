/*
 * Code-behind for a title bar view whose XAML layout is compiled at build time.
 */
using PelraRio.Common.ViewModels.Feed;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedTitleBar : ContentView
    {
        public FeedTitleBar()
        {
            // Builds the elements declared in the XAML, so named elements are null until this
            // runs.
            InitializeComponent();
        }
    }
}
