/*
 * Code-behind for a compiled XAML view; its constructor only builds the markup content.
 */
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveRibbonView
    {
        public LiveRibbonView()
        {
            // Builds the XAML-declared elements; named children stay null until this runs.
            InitializeComponent();
        }
    }
}
