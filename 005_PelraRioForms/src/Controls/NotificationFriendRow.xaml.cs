/*
 * Code-behind for a view whose layout comes entirely from its XAML, compiled at build time.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationFriendRow : ContentView
    {
        public NotificationFriendRow()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
