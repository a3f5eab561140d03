/*
 * Code-behind for a XAML content view compiled at build time; the constructor only loads its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using PancakeView = Xamarin.Forms.PancakeView.PancakeView;
using Path = System.IO.Path;

namespace PelraRio.Forms.Controls.Profile.Stats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyStateStatsView
        : ContentView
    {
        public EmptyStateStatsView()
        {
            // Generated from the XAML, this builds the child elements; named children are unset
            // until it runs.
            InitializeComponent();
        }
    }
}
