/*
 * Code-behind for a XAML content view whose constructor only calls InitializeComponent, building
 * the markup compiled ahead of time by the XamlCompilation attribute.
 */
using PelraRio.Common.ViewModels.Profile.Challenges;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeGroup : ContentView
    {
        public ChallengeGroup()
        {
            InitializeComponent();
        }
    }
}
