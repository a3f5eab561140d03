/*
 * A Xamarin.Forms content view whose visual content comes from compiled XAML.
 */
namespace PelraRio.Forms.Controls.Logbook {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogbookTitleBar : ContentView {
        public LogbookTitleBar() {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
