using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeItem : ContentView
    {
        /// <summary>
        /// Bindings expect one badge of a group (its Item is a BadgeCellViewModel) as BindingContext.
        /// </summary>
        public BadgeItem()
        {
            InitializeComponent();
        }
    }
}
