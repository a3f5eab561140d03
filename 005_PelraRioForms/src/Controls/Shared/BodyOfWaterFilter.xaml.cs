/*
 * Code-behind for a reusable Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BodyOfWaterFilter : ContentView
    {
        public BodyOfWaterFilter()
        {
            // Builds the XAML-defined content; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
