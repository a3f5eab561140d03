/*
 * Code-behind for a Xamarin.Forms ContentView that adds no logic beyond loading its compiled XAML
 * layout.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationCommentRow : ContentView
    {
        public NotificationCommentRow()
        {
            // Builds the XAML-defined child elements, which are not usable until this call
            // returns.
            InitializeComponent();
        }
    }
}
