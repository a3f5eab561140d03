using PelraRio.Common.ViewModels.Login;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPageBase<LoginViewModel>
    {
        /// <summary>
        /// Sign-in with e-mail and password, or with one of the social accounts.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
