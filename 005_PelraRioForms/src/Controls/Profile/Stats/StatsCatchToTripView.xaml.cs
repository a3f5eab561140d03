/*
 * Code-behind for a view whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Profile.Stats;

namespace PelraRio.Forms.Controls.Profile.Stats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsCatchToTripView : ContentView
    {
        public StatsCatchToTripView()
        {
            // Builds the XAML-declared child elements, so it must run before any code touches
            // them.
            InitializeComponent();
        }
    }
}
