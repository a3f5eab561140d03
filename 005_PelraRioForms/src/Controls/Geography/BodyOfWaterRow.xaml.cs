/*
 * Xamarin.Forms content view whose constructor only loads the layout declared in its compiled
 * XAML.
 */
using PelraRio.Common.ViewModels.BodyOfWater;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Geography
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BodyOfWaterRow : ContentView
    {
        public BodyOfWaterRow()
        {
            // Builds the XAML-declared child elements, which don't exist before this call returns.
            InitializeComponent();
        }
    }
}
