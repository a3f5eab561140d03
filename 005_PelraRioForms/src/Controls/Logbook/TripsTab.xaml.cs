/*
 * Code-behind for a content view whose XAML is compiled at build time; it only loads that markup.
 */
using PelraRio.Common.ViewModels.Logbook;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Logbook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsTab : ContentView
    {
        public TripsTab()
        {
            // Builds the controls declared in the XAML, so none of them exist before this call.
            InitializeComponent();
        }
    }
}
