/*
 * Code-behind for a XAML-compiled view; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Logbook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterTab : ContentView
    {
        public WaterTab()
        {
            InitializeComponent();
        }
    }
}
