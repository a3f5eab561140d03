/*
 * Code-behind for a content view whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestFriendsView : ContentView
    {

        public RequestFriendsView()
        {
            // Builds the XAML-defined children; named elements are null until this call.
            InitializeComponent();
        }
    }
}
