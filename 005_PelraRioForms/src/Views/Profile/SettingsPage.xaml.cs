using PelraRio.Common.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPageBase<SettingsViewModel>
    {
        /// <summary>
        /// The settings list; tapping a row runs that row's command.
        /// </summary>
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
