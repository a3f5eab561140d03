/*
 * A ContentView whose XAML markup is compiled at build time rather than parsed at runtime.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileBar : ContentView
    {
        public ProfileBar()
        {
            // Builds the child views declared in the XAML markup.
            InitializeComponent();


        }
    }
}
