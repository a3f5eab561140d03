using PelraRio.Common.ViewModels;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcknowledgementsPage : ContentPageBase<AcknowledgementsViewModel>
    {
        /// <summary>
        /// The libraries the app uses with their licences; tapping one opens its licence.
        /// </summary>
        public AcknowledgementsPage()
        {
            InitializeComponent();
        }
    }
}
