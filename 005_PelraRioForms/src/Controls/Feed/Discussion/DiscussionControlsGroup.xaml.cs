using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Feed.Discussion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscussionControlsGroup : ContentView
    {
        /// <summary>
        /// The discussed feed item, its bumps and its comments; the page's DiscussionViewModel is
        /// inherited as BindingContext.
        /// </summary>
        public DiscussionControlsGroup()
        {
            InitializeComponent();
        }
    }
}
