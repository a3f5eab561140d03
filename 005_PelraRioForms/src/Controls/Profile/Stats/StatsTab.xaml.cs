/*
 * Code-behind for a XAML view compiled at build time; it only loads its markup.
 */
using PelraRio.Common.ViewModels.Profile.Stats;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Stats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsTab : ContentView
    {
        public StatsTab()
        {
            // Builds the child elements from the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
