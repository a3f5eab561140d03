/*
 * A Xamarin.Forms view whose content is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnglrRow : ContentView
    {
        public AnglrRow()
        {
            // Loads the XAML-declared layout into this view.
            InitializeComponent();
        }
    }
}
