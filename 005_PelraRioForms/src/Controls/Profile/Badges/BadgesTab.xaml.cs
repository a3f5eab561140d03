using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgesTab : ContentView
    {
        /// <summary>
        /// Sets no BindingContext; the page's UserBadgesViewModel is inherited.
        /// </summary>
        public BadgesTab()
        {
            InitializeComponent();
        }
    }
}
