/*
 * Xamarin.Forms view whose layout is defined in its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyStateForTab : ContentView
    {
        public EmptyStateForTab()
        {
            // Builds the XAML-declared children; skipping this leaves the view empty.
            InitializeComponent();
        }
    }
}
