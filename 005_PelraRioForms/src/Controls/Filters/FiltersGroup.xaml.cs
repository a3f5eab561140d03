/*
 * Code-behind for a ContentView whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Filters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltersGroup : ContentView
    {
        /// <summary>
        /// InitializeComponent builds the child views declared in the paired XAML.
        /// </summary>
        public FiltersGroup() { InitializeComponent(); }
    }
}
