/*
 * Code-behind for the ProfileBar view, a ContentView with build-time compiled XAML.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;


namespace PelraRio.Forms.Controls.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileBar : ContentView
    {
        public ProfileBar()
        {
            // Creates the elements declared in the XAML markup and sets them as this view's
            // content.
            InitializeComponent();


        }
    }
}
