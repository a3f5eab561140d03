/*
 * Code-behind for a view whose layout lives entirely in its build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;


namespace PelraRio.Forms.Controls.Filters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltersRow : ContentView
    {
        public FiltersRow()
        {
            // Builds the XAML children; anything using them must come after.
            InitializeComponent();
        }
    }
}
