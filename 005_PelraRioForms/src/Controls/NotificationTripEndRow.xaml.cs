/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in its XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationTripEndRow : ContentView
    {
        public NotificationTripEndRow()
        {
            // Builds the XAML-defined content; named elements from the markup stay unset until
            // this runs.
            InitializeComponent();
        }
    }
}
