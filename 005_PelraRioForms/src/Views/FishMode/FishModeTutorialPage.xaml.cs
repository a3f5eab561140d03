using PelraRio.Common.ViewModels.FishMode;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.FishMode
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FishModeTutorialPage : ContentPageBase<FishModeTutorialViewModel>
    {
        /// <summary>
        /// The fish mode tutorial: the page it is on, and the buttons that finish or skip it.
        /// </summary>
        public FishModeTutorialPage()
        {
            InitializeComponent();
        }
    }
}
