/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeItem : ContentView
    {
        public ChallengeItem()
        {
            // Builds the child controls declared in XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
