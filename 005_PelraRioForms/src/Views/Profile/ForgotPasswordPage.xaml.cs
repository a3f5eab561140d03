/*
 * Builds a page over ForgotPasswordViewModel that loads its compiled XAML layout and keeps content
 * within the iOS safe area.
 */
using PelraRio.Common.ViewModels.Login;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPageBase<ForgotPasswordViewModel> 
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
            // Only iOS applies this, insetting content away from the notch and home indicator.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
