using PelraRio.Common.ViewModels.FishMode.Toolkit;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.FishMode
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateTrackerPage : ContentPageBase<UpdateTrackerViewModel>
    {
        /// <summary>
        /// The tracker firmware update: its status and the button that starts or cancels it.
        /// </summary>
        public UpdateTrackerPage()
        {
            InitializeComponent();
        }
    }
}
