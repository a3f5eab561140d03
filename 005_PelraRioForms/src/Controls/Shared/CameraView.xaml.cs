using PelraRio.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraView : ContentView
    {
        public CameraView()
        {
            // Loads the XAML, where the black camera glyph is drawn over a white circle.
            InitializeComponent();
        }
    }
}
