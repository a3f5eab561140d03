/*
 * Code-behind for a MvvmCross content page bound to ChangePasswordViewModel, with its XAML
 * compiled at build time.
 */
using MvvmCross.Commands;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Profile;
using Xamarin.CommunityToolkit.Behaviors;

namespace PelraRio.Forms.Views.Profile
{
    [MvxContentPagePresentation()]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePasswordPage : ContentPageBase<ChangePasswordViewModel>
	{
        public ChangePasswordPage()
        {
            // Builds the controls declared in the page's XAML; without this call the page would
            // show nothing.
            InitializeComponent();
		}
    }
}
