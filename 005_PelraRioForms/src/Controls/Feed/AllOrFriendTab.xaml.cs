/*
 * Code-behind for a XAML content view compiled at build time; it only loads that markup.
 */
using PelraRio.Forms.Controls.Profile.Feed;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllOrFriendTab : ContentView
    {
        public AllOrFriendTab()
        {
            // Builds the controls declared in the paired XAML; without this the view stays empty.
            InitializeComponent();
        }
    }
}
